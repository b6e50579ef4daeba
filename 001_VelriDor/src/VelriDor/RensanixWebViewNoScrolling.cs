using Android.Content;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using SOLLAZO;

namespace VelriDor
{
    /// <summary>
    /// Es gibt zwei Versionen des RensanixWebViews, in diesem Fall die Version ohne Scrollen.
    /// Der RensanixWebView benutzt einen JavaScriptCode um in die C#
    /// Umwelt zu wechseln. Mit der ScrollingEnabled Eigenschaft kann man das Scrollen steuern.
    /// </summary>
    public class RensanixWebViewNoScrolling : WebView
    {
        public string _htmlFileFromAssetFolder, _javaScriptCode;

        Context _context;
        MyWebViewClientNoScrolling _myWebViewClient;
        public WebViewJavaScriptInterfaceNoScrolling _webViewJavaScriptInterface;
        /// <summary>
        /// This flag defaults to false, so the view ignores touch until JKWebViewInit is called
        /// with scrolling enabled.
        /// </summary>
        bool _scrollingEnabled;

        public RensanixWebViewNoScrolling(Context context)
            : base(context)
        {
        }

        public RensanixWebViewNoScrolling(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public RensanixWebViewNoScrolling(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        public RensanixWebViewNoScrolling(Context context, IAttributeSet attrs, int defStyle, bool privateBrowsing)
            : base(context, attrs, defStyle, privateBrowsing)
        {
        }

        /// <summary>
        /// At a scroll edge, this asks the parent views not to take over the touch gesture.
        /// </summary>
        protected override void OnOverScrolled(int scrollX, int scrollY, bool clampedX, bool clampedY)
        {
            RequestDisallowInterceptTouchEvent(true);

            base.OnOverScrolled(scrollX, scrollY, clampedX, clampedY);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return (_scrollingEnabled) && (base.OnTouchEvent(e));
        }

        /// <summary>
        /// This works the same as RensanixWebView.JKWebViewInit but pairs with MyWebViewClientNoScrolling and
        /// WebViewJavaScriptInterfaceNoScrolling. Only the first client and bridge created are kept.
        /// </summary>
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


            if (_myWebViewClient == null)
            {
                _myWebViewClient = new MyWebViewClientNoScrolling();
                this.SetWebViewClient(_myWebViewClient);
            }

            if (_webViewJavaScriptInterface == null)
            {
                _webViewJavaScriptInterface = new WebViewJavaScriptInterfaceNoScrolling(_context, this);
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

    /// <summary>
    /// This is the page-finished client for RensanixWebViewNoScrolling. Views of any other type are
    /// ignored.
    /// </summary>
    public class MyWebViewClientNoScrolling : WebViewClient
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

            var rensanixWebView = view as RensanixWebViewNoScrolling;
            if (rensanixWebView != null)
            {
                // This substring match also catches reloads of the same page, so the script runs
                // after every load.
                if (url.Contains(rensanixWebView._htmlFileFromAssetFolder))
                {
                    rensanixWebView.LoadUrl(rensanixWebView._javaScriptCode);
                    JKTools.JKLog("rensanixWebView._javaScriptCode: " + rensanixWebView._javaScriptCode);
                }
                else if (url.Contains("javascript:"))
                {
                    // This uses else-if, so a URL that holds both the file name and "javascript:"
                    // only runs the script.
                    rensanixWebView.Reload();
                }
            }
        }
    }

    /// <summary>
    /// Der JavaScriptInterface wird im html unter window.app aufgerufen. Von dort kannst du die
    /// Methoden aufrufen.
    /// </summary>
    public class WebViewJavaScriptInterfaceNoScrolling : Java.Lang.Object
    {
        readonly Context _context;
        public WebView MyWebView { get; set; }

        public WebViewJavaScriptInterfaceNoScrolling(Context context, RensanixWebViewNoScrolling webView)
        {
            _context = context;
            MyWebView = webView;
        }

        /// <summary>
        /// Script calls this as window.app.makeToast(message, lengthLong).
        /// </summary>
        [Java.Interop.ExportAttribute("makeToast")]
        public void MakeToast(string message, bool lengthLong)
        {
            if (_context != null)
            {
                Toast.MakeText(_context, message + "#RensanixWebView#", lengthLong ? ToastLength.Long : ToastLength.Short).Show();
            }
        }
    }
}
