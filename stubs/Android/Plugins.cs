// Stand-ins for the Xamarin plugins/libraries the app uses besides Settings/Geolocator (those are in
// stubs/Plugins): Plugin.CurrentActivity, Plugin.Messaging, Plugin.Share, FFImageLoading (+Svg),
// FontAwesomeXamarin and Square.Picasso's ITransformation. What goes to other apps is "handed on" to the device.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.StandIn;
using Android.Widget;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity { Activity Activity { get; set; } }

    public static class CrossCurrentActivity
    {
        static ICurrentActivity current = new CurrentActivityImpl();
        public static ICurrentActivity Current => current;
        internal static void Reset() { current = new CurrentActivityImpl(); }
        /// <summary>
        /// Activity holds only what is assigned to it in this stub; the real plugin keeps it in
        /// step with the foreground activity through the lifecycle callbacks it registers on Init.
        /// </summary>
        class CurrentActivityImpl : ICurrentActivity { public Activity Activity { get; set; } }
    }
}

namespace Plugin.Messaging
{
    public interface IEmailMessage
    {
        string To { get; }
        string Subject { get; }
        string Message { get; }
    }

    public interface IEmailTask
    {
        bool CanSendEmail { get; }
        void SendEmail(IEmailMessage email);
        void SendEmail(string to, string subject, string message);
    }

    public interface IMessaging { IEmailTask EmailMessenger { get; } }

    public static class CrossMessaging
    {
        public static IMessaging Current { get; } = new MessagingImpl();
        class MessagingImpl : IMessaging { public IEmailTask EmailMessenger { get; } = new EmailTask(); }

        /// <summary>A mail app is always there: the composed mail is handed on as one line.</summary>
        class EmailTask : IEmailTask
        {
            public bool CanSendEmail => true;
            public void SendEmail(IEmailMessage m) => SendEmail(m.To, m.Subject, m.Message);
            public void SendEmail(string to, string subject, string message) =>
                Device.Current.HandOn($"mail to={to} subject={subject} body={Device.OneLine(message)}");
        }
    }

    public class EmailMessageBuilder
    {
        string to = "", subject = "", body = "";
        public EmailMessageBuilder To(string to) { this.to = string.IsNullOrEmpty(this.to) ? to : this.to + "," + to; return this; }
        public EmailMessageBuilder Subject(string subject) { this.subject = subject; return this; }
        public EmailMessageBuilder Body(string body) { this.body = body; return this; }
        public IEmailMessage Build() => new MailMessage(to, subject, body);

        class MailMessage : IEmailMessage
        {
            public MailMessage(string to, string subject, string message) { To = to; Subject = subject; Message = message; }
            public string To { get; }
            public string Subject { get; }
            public string Message { get; }
        }
    }
}

namespace Plugin.Share.Abstractions
{
    public class BrowserOptions
    {
        public bool UseSafariWebViewController { get; set; }
        public bool ChromeShowTitle { get; set; }
    }
}

namespace Plugin.Share
{
    public interface IShare
    {
        Task<bool> OpenBrowser(string url, Plugin.Share.Abstractions.BrowserOptions options = null);
    }

    public static class CrossShare
    {
        public static IShare Current { get; } = new ShareImpl();
        class ShareImpl : IShare
        {
            public Task<bool> OpenBrowser(string url, Plugin.Share.Abstractions.BrowserOptions options = null)
            {
                // The options are ignored and the result is always true in this stub, while the
                // real plugin opens the URL in a browser or a Chrome custom tab and applies
                // options such as ChromeShowTitle.
                Device.Current.HandOn("browser " + url);
                return Task.FromResult(true);
            }
        }
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType { Memory, Disk, All, None }
}

namespace FFImageLoading.Work
{
    public enum DataEncodingType { RAW, Base64Encoded }

    public interface IDataResolver { }

    public class TaskParameter
    {
        internal TaskParameter(string data, DataEncodingType encoding) { Data = data; Encoding = encoding; }
        public string Data { get; }
        public DataEncodingType Encoding { get; }
        public IDataResolver CustomDataResolver { get; private set; }
        public TaskParameter WithCustomDataResolver(IDataResolver resolver) { CustomDataResolver = resolver; return this; }
        /// <summary>
        /// This and WithCache ignore their argument and return the parameter unchanged, unlike
        /// FFImageLoading, which stores the placeholder resolver and the cache type for the load.
        /// </summary>
        public TaskParameter WithCustomLoadingPlaceholderDataResolver(IDataResolver resolver) => this;
        public TaskParameter WithCache(FFImageLoading.Cache.CacheType cacheType) => this;
    }
}

namespace FFImageLoading.Svg.Platform
{
    public class SvgDataResolver : FFImageLoading.Work.IDataResolver
    {
        /// <summary>
        /// useDipUnits is ignored in this stub, whereas FFImageLoading uses it to scale the vector
        /// size by screen density.
        /// </summary>
        public SvgDataResolver(int vectorWidth = 0, int vectorHeight = 0, bool useDipUnits = true) { VectorWidth = vectorWidth; VectorHeight = vectorHeight; }
        public int VectorWidth { get; }
        public int VectorHeight { get; }
    }
}

namespace FFImageLoading
{
    public interface IImageService
    {
        FFImageLoading.Work.TaskParameter LoadString(string data, FFImageLoading.Work.DataEncodingType encoding);
    }

    public static class ImageService
    {
        public static IImageService Instance { get; } = new Impl();
        class Impl : IImageService
        {
            public FFImageLoading.Work.TaskParameter LoadString(string data, FFImageLoading.Work.DataEncodingType encoding) => new FFImageLoading.Work.TaskParameter(data, encoding);
        }
    }

    public static class TaskParameterPlatformExtensions
    {
        /// <summary>No rendering: the loaded data is recorded on the view (ImageView.LoadedData; the screen shows "svg").
        /// As FFImageLoading, the view gets a BitmapDrawable: a blank bitmap of the resolver's size (square if no height).</summary>
        public static object Into(this FFImageLoading.Work.TaskParameter parameters, ImageView imageView)
        {
            if (imageView == null) return null;
            var svg = parameters.CustomDataResolver as FFImageLoading.Svg.Platform.SvgDataResolver;
            int w = Math.Max(1, svg?.VectorWidth ?? 1), h = svg?.VectorHeight > 0 ? svg.VectorHeight : w;
            imageView.SetImageDrawable(new Android.Graphics.Drawables.BitmapDrawable(() => new Bitmap(w, h, new int[w * h])));
            imageView.LoadedData = parameters.Data;
            imageView.ImageName = parameters.CustomDataResolver is FFImageLoading.Svg.Platform.SvgDataResolver ? "svg" : "loaded";
            return null;
        }
    }
}

namespace FFImageLoading.Views
{
    /// <summary>Only here so that "using FFImageLoading.Views;" compiles.</summary>
    public class ImageViewAsync : ImageView { public ImageViewAsync(Context context) : base(context) { } }
}

namespace FFImageLoading.Extensions
{
    /// <summary>Only here so that "using FFImageLoading.Extensions;" compiles.</summary>
    public static class UnitsExtensions { }
}

namespace FontAwesomeXamarin
{
    public static class FontAwesome
    {
        public const string FAChevronRight = "\uf054";
        public const string FAChevronDown = "\uf078";
        public const string FAChevronUp = "\uf077";
        public const string FAChevronLeft = "\uf053";
        /// <summary>
        /// Always gives the default typeface in this stub; the real library loads the FontAwesome
        /// font, so the glyph constants above draw as icons only there.
        /// </summary>
        public static Typeface FontAwesomeTypeFace(Context context) => Typeface.Default;
    }
}

namespace Square.PicassoLib
{
    public interface ITransformation : Android.Runtime.IJavaObject
    {
        string Key { get; }
        Bitmap Transform(Bitmap source);
    }
}
