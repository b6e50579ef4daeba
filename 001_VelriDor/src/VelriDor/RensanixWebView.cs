/*
 * A WebView that loads an HTML file from the app's assets, runs a stored script once that page has
 * finished loading, and exposes a Java bridge object to the page's JavaScript. JKWebViewInit
 * stores the file name and script on the view, installs MyWebViewClient and the
 * WebViewJavaScriptInterface bridge, enables JavaScript and file access, and starts the load.
 * MyWebViewClient reads those public fields back from the view in OnPageFinished. Touch handling
 * can be switched off through the scrollingEnabled flag.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using SOLLAZO;

namespace VelriDor
{
    /// <summary>
    /// Es gibt zwei Versionen des RensanixWebViews, in diesem Fall die scrollbare Version.
    /// Der RensanixWebView benutzt einen JavaScriptCode um in die C#
    /// Umwelt zu wechseln. Mit der ScrollingEnabled Eigenschaft kann man dennoch das
    /// scrollen abschalten.
    /// </summary>
    public class RensanixWebView : WebView
    {
        Context _context;
        MyWebViewClient _myWebViewClient;
        /// <summary>
        /// Starts as true, so touches reach the WebView until JKWebViewInit turns them off.
        /// </summary>
        bool _scrollingEnabled = true;

        public string _htmlFileFromAssetFolder, _javaScriptCode;
        public WebViewJavaScriptInterface _webViewJavaScriptInterface;


        public RensanixWebView(Context context)
            : base(context)
        {
        }

        public RensanixWebView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public RensanixWebView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        public RensanixWebView(Context context, IAttributeSet attrs, int defStyle, bool privateBrowsing)
            : base(context, attrs, defStyle, privateBrowsing)
        {
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // With scrolling disabled, the base handler is skipped and false is returned, so this
            // view never processes the touch.
            return (_scrollingEnabled) && (base.OnTouchEvent(e));
        }

        public void JKWebViewInit(Context context, string htmlFileFromAssetFolder, string javaScriptCode, bool scrollingEnabled)
        {
            _scrollingEnabled = scrollingEnabled;

            if (!_scrollingEnabled)
            {
                this.SetScrollContainer(false);
            }

            this.VerticalScrollBarEnabled = false;

            _context = context;
            _htmlFileFromAssetFolder = htmlFileFromAssetFolder;
            _javaScriptCode = javaScriptCode;


            // The client and bridge are created only once. Repeated init calls just replace the
            // file name and script, which the existing client reads from the view.
            if (_myWebViewClient == null)
            {
                _myWebViewClient = new MyWebViewClient();
                SetWebViewClient(_myWebViewClient);
            }

            if (_webViewJavaScriptInterface == null)
            {
                _webViewJavaScriptInterface = new WebViewJavaScriptInterface(_context, this);
                AddJavascriptInterface(_webViewJavaScriptInterface, "app");
            }

            Settings.JavaScriptEnabled = true;
            Settings.AllowContentAccess = true;
            Settings.AllowFileAccess = true;
            Settings.SetSupportZoom(false);
            SetBackgroundColor(Android.Graphics.Color.White);

            LoadUrl("file:///android_asset/" + htmlFileFromAssetFolder);
        }
    }

    public class MyWebViewClient : WebViewClient
    {
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            JKTools.JKLog("ShouldOverrideUrlLoading: " + url);
            return base.ShouldOverrideUrlLoading(view, url);
        }

        // called when the page is loaded
        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            var rensanixWebView = view as RensanixWebView;
            if (rensanixWebView != null)
            {
                if (url.Contains(rensanixWebView._htmlFileFromAssetFolder))
                {
                    rensanixWebView.LoadUrl(rensanixWebView._javaScriptCode);
                    JKTools.JKLog("rensanixWebView._javaScriptCode: " + rensanixWebView._javaScriptCode);
                    return;
                }

                // Any other finished URL that contains javascript: reloads the view.
                if (url.Contains("javascript:"))
                {
                    rensanixWebView.Reload();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Der JavaScriptInterface wird im html unter window.app aufgerufen. Von dort kannst du die
    /// Methoden aufrufen.
    /// </summary>
    public class WebViewJavaScriptInterface : Java.Lang.Object
    {
        readonly Context _context;
        public WebView MyWebView { get; set; }

        public WebViewJavaScriptInterface(Context context, RensanixWebView webView)
        {
            _context = context;
            MyWebView = webView;
        }

        [Java.Interop.ExportAttribute("makeToast")]
        public void MakeToast(string message, bool lengthLong)
        {
            // Without a context, no toast is shown and the call does nothing.
            if (_context != null)
            {
                // Every toast ends with "#RensanixWebView#". The flag picks a long toast when true and
                // a short one when false.
                Toast.MakeText(_context, message + "#RensanixWebView#", lengthLong ? ToastLength.Long : ToastLength.Short).Show();
            }
        }
    }

}
