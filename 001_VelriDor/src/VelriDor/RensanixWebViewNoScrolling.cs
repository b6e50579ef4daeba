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
        public string _htmlFileFromAssetFolder, _javaStriptCode;

        Context _context;
        MyWebViewCLient3 _myWebViewClient;
        public WebViewJavaScriptInterface3 _webViewJavaScriptInterface;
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
        /// This works the same as RensanixWebView.JKWebViewInit but pairs with MyWebViewCLient3 and
        /// WebViewJavaScriptInterface3. Only the first client and bridge created are kept.
        /// </summary>
        public void JKWebViewInit(Context context, string htmlFileFromAssetFolder, string javaStriptCode, bool scrollingEnabled)
        {
            _scrollingEnabled = scrollingEnabled;

            if (!_scrollingEnabled)
            {
                this.SetScrollContainer(false);
            }

            this.VerticalScrollBarEnabled = false;

            _context = context;
            _htmlFileFromAssetFolder = htmlFileFromAssetFolder;
            _javaStriptCode = javaStriptCode;


            if (_myWebViewClient == null)
            {
                _myWebViewClient = new MyWebViewCLient3();
                this.SetWebViewClient(_myWebViewClient);
            }

            if (_webViewJavaScriptInterface == null)
            {
                _webViewJavaScriptInterface = new WebViewJavaScriptInterface3(_context, this);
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
    public class MyWebViewCLient3 : WebViewClient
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
                    rensanixWebView.LoadUrl(rensanixWebView._javaStriptCode);
                    JKTools.JKLog("rensanixWebView._javaStriptCode: " + rensanixWebView._javaStriptCode);
                }
                else if (url.Contains("javascript:"))
                {
                    // This uses else-if, so a URL that holds both the file name and "javascript:"
                    // only runs the script.
                    rensanixWebView.Reload();
                }

                // ContentHeight is read here but the value is never used.
                double webViewHeight = rensanixWebView.ContentHeight;
            }
        }
    }

    /// <summary>
    /// Der JavaScriptInterface wird im html unter window.app aufgerufen. Von dort kannst du die
    /// Methoden aufrufen.
    /// </summary>
    public class WebViewJavaScriptInterface3 : Java.Lang.Object
    {
        readonly Context _context;
        public WebView MyWebView { get; set; }

        public WebViewJavaScriptInterface3(Context context, RensanixWebViewNoScrolling webView)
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
