// Stand-in for Mono.Android's Android.Content (+ .PM, .Res): Context, Intent, AssetManager, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Runtime;
using Android.StandIn;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        protected Context() { }
        protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Android.Content.Res.AssetManager Assets => Android.Content.Res.AssetManager.Instance;
        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;
        public Context ApplicationContext => Device.Current?.App;
        public string PackageName => Device.Current?.PackageName;
        public Android.Content.PM.PackageManager PackageManager { get; } = new Android.Content.PM.PackageManager();

        public virtual void StartActivity(Intent intent) { Device.Current.StartActivity(this, intent); }
        public void StartActivity(Type type) { StartActivity(new Intent(this, type)); }

        /// <summary>
        /// Any name other than the layout inflater service gives null in this stub, while Android
        /// returns the matching system service.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name == LayoutInflaterService ? new Android.Views.LayoutInflater(this) : null;
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public interface IDialogInterface : IJavaObject { void Dismiss(); void Cancel(); }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x4000000, SingleTop = 0x20000000, ClearTask = 0x8000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionInsert = "android.intent.action.INSERT";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        /// <summary>
        /// Only the type is kept and the context is ignored, while Android's Intent(Context, Class)
        /// also takes the package name for the component from the context.
        /// </summary>
        public Intent(Context context, Type type) { ComponentType = type; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; private set; }
        public Type ComponentType { get; private set; }
        public string ClassPackage { get; private set; }
        public string ClassName { get; private set; }
        public ActivityFlags Flags { get; private set; }
        /// <summary>
        /// Every extra is stored as text, so a string "5" reads back from GetIntExtra as 5 here;
        /// Android keeps each value's type and gives the default when the types do not match.
        /// </summary>
        public IDictionary<string, string> Extras { get; } = new SortedDictionary<string, string>(StringComparer.Ordinal);

        public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, int value) { Extras[name] = value.ToString(); return this; }
        public Intent PutExtra(string name, bool value) { Extras[name] = value ? "true" : "false"; return this; }
        public string GetStringExtra(string name) => Extras.TryGetValue(name, out var v) ? v : null;
        public int GetIntExtra(string name, int defaultValue) => Extras.TryGetValue(name, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => Extras.TryGetValue(name, out var v) ? v == "true" : defaultValue;
        /// <summary>
        /// SetType and SetData here leave the other field as it was, while Android's setType clears
        /// the data and its setData clears the type.
        /// </summary>
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetData(Android.Net.Uri uri) { Data = uri; return this; }
        public Intent SetDataAndType(Android.Net.Uri uri, string type) { Data = uri; Type = type; return this; }
        public Intent SetClassName(string packageName, string className) { ClassPackage = packageName; ClassName = className; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, Sensor = 4 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum PackageInfoFlags { None = 0, Activities = 1, Permissions = 4096 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    /// <summary>Knows only the app itself, from its AndroidManifest.xml.</summary>
    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var d = Device.Current;
            if (packageName != d.PackageName) throw new NameNotFoundException(packageName);
            return new PackageInfo { PackageName = packageName, VersionName = d.VersionName, VersionCode = d.VersionCode };
        }

        public class NameNotFoundException : Exception { public NameNotFoundException(string name) : base(name) { } }
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        internal static AssetManager Instance { get; } = new AssetManager();

        /// <summary>Opens &lt;dir of the app assembly&gt;/Assets/&lt;name&gt;; a missing asset throws Java.IO.FileNotFoundException.</summary>
        public Stream Open(string fileName)
        {
            var path = Device.Current.AssetPath(fileName);
            if (!File.Exists(path)) throw new Java.IO.FileNotFoundException(fileName);
            return File.OpenRead(path);
        }

        public string[] List(string path)
        {
            var dir = Device.Current.AssetPath(path);
            if (!Directory.Exists(dir)) return new string[0];
            var names = new List<string>();
            foreach (var f in Directory.GetFileSystemEntries(dir)) names.Add(Path.GetFileName(f));
            names.Sort(StringComparer.Ordinal);
            return names.ToArray();
        }
    }

    public enum ScreenLayout { SizeMask = 0x0f, SizeSmall = 1, SizeNormal = 2, SizeLarge = 3, SizeXlarge = 4 }

    public class Configuration : Java.Lang.Object
    {
        public ScreenLayout ScreenLayout { get; set; } = ScreenLayout.SizeNormal;
    }

    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();
        public Android.Util.DisplayMetrics DisplayMetrics => new Android.Util.DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();
    }
}
