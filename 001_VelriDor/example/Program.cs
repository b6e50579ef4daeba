// Start of the app on the device stand-in: does the host's part only. It gives the app its data
// folder (--data DIR, the app's personal folder), points it at a content server (--server URL,
// written to the setting the app reads) and starts it; the device then reads commands from
// standard input and prints each screen.
using System;
using System.IO;
using Android.StandIn;
using Plugin.Settings;

class Program
{
    static int Main(string[] args)
    {
        string data = null, server = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--server") server = args[i + 1];
        }
        if (data == null)
        {
            Console.Error.WriteLine("usage: --data DIR [--server URL]");
            return 2;
        }
        data = Path.GetFullPath(data);
        Directory.CreateDirectory(data);
        Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", data);
        if (server != null)
            CrossSettings.Current.AddOrUpdateValue("SettingsKeyRensanixHTTPServer", server.EndsWith("/") ? server : server + "/");

        var device = new Device(typeof(VelriDor.MainApplication).Assembly);
        device.Start();
        return device.Run(Console.In, Console.Out);
    }
}
