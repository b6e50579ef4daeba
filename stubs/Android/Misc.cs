// Stand-in for the smaller parts of Mono.Android the app uses: Android.OS, .Util, .Text, .Net, .Webkit,
// .Provider, .Locations, Android.Manifest/Resource, the arch-lifecycle, support-v4 and design bindings,
// and the namespaces the app only imports (one dummy type each so the using compiles).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.StandIn;
using Android.Views;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadContacts = "android.permission.READ_CONTACTS";
            public const string WriteContacts = "android.permission.WRITE_CONTACTS";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string Internet = "android.permission.INTERNET";
        }
    }

    public static class Resource
    {
        public static class Id
        {
            public const int Content = 16908290;
        }
    }
}

namespace Android.OS
{
    /// <summary>
    /// An empty class: unlike the Android Bundle, it holds no keys or values.
    /// </summary>
    public sealed class Bundle : Java.Lang.Object { }

    public enum BuildVersionCodes { Lollipop = 21, M = 23, N = 24, O = 26, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always reports P (28), whereas on Android this is the API level of the device that
            /// runs the app.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3 }

    public interface IAttributeSet : IJavaObject
    {
        string GetAttributeValue(string namespaceUri, string name);
    }

    /// <summary>The stand-in screen: 1080 x 1920 px at density 3.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public const int ScreenWidth = 1080, ScreenHeight = 1920;
        public int WidthPixels { get; set; } = ScreenWidth;
        public int HeightPixels { get; set; } = ScreenHeight;
        public float Density { get; set; } = 3f;
        public float ScaledDensity { get; set; } = 3f;
        public int DensityDpi { get; set; } = 480;
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs { }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string s;
        Uri(string s) { this.s = s; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public string Scheme { get { int i = s.IndexOf(':'); return i < 0 ? null : s.Substring(0, i); } }
        public override string ToString() => s;
    }
}

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool AllowContentAccess { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool SupportZoom { get; private set; }
        public void SetSupportZoom(bool support) { SupportZoom = support; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    /// <summary>No HTML rendering: records the page loaded and the last "javascript:" call.</summary>
    public class WebView : ViewGroup
    {
        WebViewClient client;
        public WebView(Context context) : base(context) { }
        public WebView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public WebView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        public WebView(Context context, Android.Util.IAttributeSet attrs, int defStyle, bool privateBrowsing) : base(context, attrs, defStyle) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        /// <summary>The asset page shown (e.g. "kontakt.html"), from a file:///android_asset/ URL.</summary>
        public string Page { get; private set; }
        /// <summary>The last "javascript:..." URL loaded, as given.</summary>
        public string LastScript { get; private set; }
        public IDictionary<string, Java.Lang.Object> JavascriptInterfaces { get; } = new Dictionary<string, Java.Lang.Object>();
        /// <summary>
        /// Always 0 here, since nothing is rendered; an Android WebView reports the height of the
        /// loaded content.
        /// </summary>
        public int ContentHeight => 0;

        public void SetWebViewClient(WebViewClient client) { this.client = client; }
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) { JavascriptInterfaces[interfaceName] = obj; }

        public void LoadUrl(string url)
        {
            if (url == null) return;
            if (url.StartsWith("javascript:", StringComparison.Ordinal)) { LastScript = url; return; }
            Url = url;
            const string asset = "file:///android_asset/";
            Page = url.StartsWith(asset, StringComparison.Ordinal) ? url.Substring(asset.Length) : url;
            LastScript = null;
            FinishLater(url);
        }

        public void Reload() { if (Url != null) { LastScript = null; FinishLater(Url); } }

        void FinishLater(string url)
        {
            var c = client;
            if (c != null) Device.Current.Post(() => c.OnPageFinished(this, url));
        }
    }
}

namespace Android.Provider
{
    public static class ContactsContract
    {
        public static class Contacts { public const string ContentType = "vnd.android.cursor.dir/contact"; }
        public static class Intents
        {
            public static class Insert
            {
                public const string Name = "name", Phone = "phone", Company = "company", SecondaryPhone = "secondary_phone", Email = "email", Postal = "postal";
            }
        }
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Address : Java.Lang.Object
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>
        /// Always true in this stub, whereas an Android Address reports true only once a latitude
        /// or longitude has been set.
        /// </summary>
        public bool HasLatitude => true;
        public bool HasLongitude => true;
        public string PostalCode { get; set; }
    }

    /// <summary>Finds an address by the first 5-digit German postcode in the text, in plz.tsv (PLZ TAB LAT TAB LNG) beside this assembly.</summary>
    public class Geocoder : Java.Lang.Object
    {
        static Dictionary<string, double[]> table;
        public Geocoder(Context context) { }
        /// <summary>
        /// Fixed to true here; on Android the answer depends on whether the device has a geocoding
        /// backend.
        /// </summary>
        public static bool IsPresent => true;

        public IList<Address> GetFromLocationName(string locationName, int maxResults)
        {
            var result = new List<Address>();
            var m = Regex.Match(locationName ?? "", @"(?<!\d)\d{5}(?!\d)");
            if (m.Success && maxResults > 0 && Table().TryGetValue(m.Value, out var ll))
                result.Add(new Address { Latitude = ll[0], Longitude = ll[1], PostalCode = m.Value });
            return result;
        }

        public Task<IList<Address>> GetFromLocationNameAsync(string locationName, int maxResults) => Task.Run(() => GetFromLocationName(locationName, maxResults));

        static Dictionary<string, double[]> Table()
        {
            lock (typeof(Geocoder))
            {
                if (table != null) return table;
                var t = new Dictionary<string, double[]>();
                var file = Path.Combine(Path.GetDirectoryName(typeof(Geocoder).Assembly.Location), "plz.tsv");
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        if (line.StartsWith("#")) continue;
                        var p = line.Split('\t');
                        if (p.Length >= 3 && double.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                            && double.TryParse(p[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng))
                            t[p[0].Trim()] = new[] { lat, lng };
                    }
                return table = t;
            }
        }
    }
}

namespace Android.Arch.Lifecycle
{
    public interface ILifecycleObserver : IJavaObject { }
    public interface ILifecycleOwner : IJavaObject { Lifecycle Lifecycle { get; } }

    public class Lifecycle : Java.Lang.Object
    {
        internal readonly List<ILifecycleObserver> observers = new List<ILifecycleObserver>();
        public void AddObserver(ILifecycleObserver observer) { if (!observers.Contains(observer)) observers.Add(observer); }
        public void RemoveObserver(ILifecycleObserver observer) { observers.Remove(observer); }

        public sealed class Event : Java.Lang.Object
        {
            [AttributeUsage(AttributeTargets.Method)] public sealed class OnStartAttribute : Attribute { }
            [AttributeUsage(AttributeTargets.Method)] public sealed class OnStopAttribute : Attribute { }
            [AttributeUsage(AttributeTargets.Method)] public sealed class OnResumeAttribute : Attribute { }
            [AttributeUsage(AttributeTargets.Method)] public sealed class OnPauseAttribute : Attribute { }
        }
    }

    /// <summary>The process lifecycle; the device fires its ON_START / ON_STOP observers.</summary>
    public class ProcessLifecycleOwner : Java.Lang.Object, ILifecycleOwner
    {
        static ProcessLifecycleOwner instance = new ProcessLifecycleOwner();
        public static ILifecycleOwner Get() => instance;
        internal static ProcessLifecycleOwner Instance => instance;
        internal static void Reset() { instance = new ProcessLifecycleOwner(); }
        public Lifecycle Lifecycle { get; } = new Lifecycle();
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        /// <summary>
        /// Always false here, whereas Android answers true after the user has denied the permission
        /// before.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => false;

        /// <summary>The user grants what the manifest declares; the answer reaches OnRequestPermissionsResult on the UI thread.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var results = new Permission[permissions.Length];
            for (int i = 0; i < permissions.Length; i++) results[i] = Device.Current.IsDeclared(permissions[i]) ? Permission.Granted : Permission.Denied;
            for (int i = 0; i < permissions.Length; i++) if (results[i] == Permission.Granted) Android.Support.V4.Content.ContextCompat.Grants.Add(permissions[i]);
            Device.Current.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        /// <summary>Granted when the permission is declared in the app's AndroidManifest.xml, else Denied; a dangerous
        /// (runtime) permission only after RequestPermissions has granted it on this device.</summary>
        public static Permission CheckSelfPermission(Context context, string permission) =>
            Device.Current.IsDeclared(permission) && (!Array.Exists(Dangerous, d => permission.EndsWith(d)) || Grants.Contains(permission)) ? Permission.Granted : Permission.Denied;

        static readonly string[] Dangerous = { "_LOCATION", "_CONTACTS", "CALL_PHONE", "CAMERA", "_EXTERNAL_STORAGE" };
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Device, HashSet<string>> grants = new System.Runtime.CompilerServices.ConditionalWeakTable<Device, HashSet<string>>();
        internal static HashSet<string> Grants => grants.GetOrCreateValue(Device.Current);
    }
}

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        internal event EventHandler Changed;
        protected PagerAdapter() { }
        protected PagerAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract int Count { get; }
        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);
        /// <summary>
        /// Gives null when a subclass does not override it; the support-library PagerAdapter throws
        /// UnsupportedOperationException in that case.
        /// </summary>
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => null;
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public void NotifyDataSetChanged() { Changed?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>Shows one page: the current item is instantiated into the pager, the previous one destroyed.</summary>
    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        Java.Lang.Object page;
        int pagePosition = -1;
        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public int CurrentItem { get; private set; }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null) { adapter.Changed -= OnChanged; DropPage(); }
                adapter = value; CurrentItem = 0;
                if (adapter != null) { adapter.Changed += OnChanged; ShowPage(); }
            }
        }

        /// <summary>
        /// smoothScroll is ignored, so the page changes at once. Unlike the support-library
        /// ViewPager, no neighbouring pages are kept alive: only the current item exists.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null) return;
            item = Math.Max(0, Math.Min(item, adapter.Count - 1));
            bool changed = item != CurrentItem;
            CurrentItem = item;
            DropPage(); ShowPage();
            if (changed) PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        void OnChanged(object s, EventArgs e)
        {
            DropPage();
            if (adapter.Count > 0 && CurrentItem >= adapter.Count) CurrentItem = adapter.Count - 1;
            ShowPage();
        }

        void DropPage()
        {
            if (page != null && adapter != null) adapter.DestroyItem(this, pagePosition, page);
            page = null; pagePosition = -1;
        }

        void ShowPage()
        {
            if (adapter == null || adapter.Count == 0) return;
            pagePosition = Math.Max(0, CurrentItem);
            page = adapter.InstantiateItem(this, pagePosition);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }
}

namespace Android.Support.Design.Widget
{
    /// <summary>Shown as a line among the toasts ("snackbar: text"); it stays until the code dismisses it.</summary>
    public class Snackbar : Java.Lang.Object
    {
        Callback callback;
        Snackbar(string text) { Text = text; }
        public string Text { get; }
        /// <summary>
        /// The view and the duration are ignored. The snackbar stays until Dismiss is called,
        /// whatever duration is passed.
        /// </summary>
        public static Snackbar Make(Android.Views.View view, string text, int duration) => new Snackbar(text);
        /// <summary>
        /// The action is dropped and no button is shown, unlike the design-library Snackbar, which
        /// adds a button that runs the action.
        /// </summary>
        public Snackbar SetAction(string text, Action<Android.Views.View> action) => this;
        public Snackbar SetCallback(Callback callback) { this.callback = callback; return this; }
        public void Show() { Device.Current?.AddToast("snackbar: " + Text); callback?.OnShown(this); }
        public void Dismiss() { callback?.OnDismissed(this, Callback.DismissEventManual); }

        public class Callback : Java.Lang.Object
        {
            public const int DismissEventSwipe = 0, DismissEventAction = 1, DismissEventTimeout = 2, DismissEventManual = 3, DismissEventConsecutive = 4;
            public virtual void OnDismissed(Snackbar transientBottomBar, int e) { }
            public virtual void OnShown(Snackbar sb) { }
        }
    }
}

// Namespaces the app imports without using anything from them.
namespace Android.Animation { /// <summary>Dummy so the using compiles.</summary>
    public class ValueAnimator : Java.Lang.Object { } }
namespace Android.Gms.Common { /// <summary>Dummy so the using compiles.</summary>
    public class ConnectionResult : Java.Lang.Object { } }
namespace Android.Media { /// <summary>Dummy so the using compiles (no MediaController here: it is in Android.Widget).</summary>
    public class MediaPlayer : Java.Lang.Object { } }
namespace Android.Telephony { /// <summary>Dummy so the using compiles.</summary>
    public class TelephonyManager : Java.Lang.Object { } }
namespace JetBrains.Annotations { /// <summary>Dummy so the using compiles.</summary>
    [AttributeUsage(AttributeTargets.All)] public sealed class UsedImplicitlyAttribute : Attribute { } }
