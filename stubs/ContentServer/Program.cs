// Stand-in for the maker's content server (RensanixSettings.RensanixHTTPServer): a small HTTP
// server on 127.0.0.1 serving the sample catalogue. "X.zip" is made on the fly from "X" when
// only "X" exists; anything else missing is a 404. One line per request goes to stdout.
// Usage: ContentServer <port> [catalogueDir]   (default dir: <program dir>/catalogue)
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace ContentServerStandIn
{
    public class ContentServer
    {
        HttpListener _listener;
        string _root;
        readonly List<string> _requests = new List<string>();

        public int Port { get; private set; }

        /// <summary>Called with "METHOD /path STATUS" for every request (default: stdout).</summary>
        public Action<string> Log { get; set; } = Console.WriteLine;

        /// <summary>Copy of the request lines seen so far, oldest first.</summary>
        public List<string> Requests { get { lock (_requests) return new List<string>(_requests); } }

        public string BaseUrl => "http://127.0.0.1:" + Port + "/";

        /// <summary>Port 0 picks a free port (see Port / BaseUrl).</summary>
        public void Start(int port, string catalogueDir)
        {
            _root = Path.GetFullPath(catalogueDir);
            if (!_root.EndsWith(Path.DirectorySeparatorChar.ToString())) _root += Path.DirectorySeparatorChar;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            Task.Run(Loop);
        }

        public void Stop()
        {
            try { _listener?.Stop(); _listener?.Close(); } catch (Exception) { }
            _listener = null;
        }

        async Task Loop()
        {
            var listener = _listener;
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
            int status = 200;
            try
            {
                byte[] body = Find(path);
                if (body == null || ctx.Request.HttpMethod != "GET" && ctx.Request.HttpMethod != "HEAD")
                {
                    status = body == null ? 404 : 405;
                    ctx.Response.StatusCode = status;
                }
                else
                {
                    ctx.Response.ContentType = ContentType(path);
                    ctx.Response.ContentLength64 = body.Length;
                    if (ctx.Request.HttpMethod == "GET") ctx.Response.OutputStream.Write(body, 0, body.Length);
                }
            }
            catch (Exception)
            {
                status = 500;
                try { ctx.Response.StatusCode = status; } catch (Exception) { }
            }
            var line = ctx.Request.HttpMethod + " " + path + " " + status;
            lock (_requests) _requests.Add(line);
            Log?.Invoke(line);
            try { ctx.Response.Close(); } catch (Exception) { }
        }

        /// <summary>The file's bytes, a zip made from "X" for "X.zip", or null.</summary>
        byte[] Find(string path)
        {
            var full = Path.GetFullPath(Path.Combine(_root, path.TrimStart('/')));
            if (!full.StartsWith(_root, StringComparison.Ordinal)) return null;
            if (File.Exists(full)) return File.ReadAllBytes(full);
            if (!full.EndsWith(".zip", StringComparison.Ordinal)) return null;
            var source = full.Substring(0, full.Length - 4);
            if (!File.Exists(source)) return null;
            using (var ms = new MemoryStream())
            {
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                {
                    var entry = zip.CreateEntry(Path.GetFileName(source));
                    using (var es = entry.Open())
                    using (var fs = File.OpenRead(source))
                        fs.CopyTo(es);
                }
                return ms.ToArray();
            }
        }

        static string ContentType(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".xml": return "application/xml; charset=utf-8";
                case ".zip": return "application/zip";
                case ".svg": return "image/svg+xml";
                case ".png": return "image/png";
                case ".jpg": return "image/jpeg";
                case ".pdf": return "application/pdf";
                default: return "application/octet-stream";
            }
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: ContentServer <port> [catalogueDir]");
                return 2;
            }
            var dir = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "catalogue");
            if (!Directory.Exists(dir))
            {
                Console.Error.WriteLine("catalogue folder not found: " + dir);
                return 2;
            }
            var server = new ContentServer();
            server.Start(port, dir);
            Console.WriteLine("serving " + Path.GetFullPath(dir) + " at " + server.BaseUrl + " (Ctrl-C or SIGTERM stops)");
            var done = new ManualResetEventSlim();
            Action<PosixSignalContext> stop = c => { c.Cancel = true; done.Set(); };
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, stop))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, stop))
                done.Wait();
            server.Stop();
            return 0;
        }
    }
}
