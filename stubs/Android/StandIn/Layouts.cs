// Part of the Android stand-in: the layout inflater (what aapt + LayoutInflater do on Android). Reads
// <dir of the app assembly>/Resources/layout/<Name>.xml and builds the view tree.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
    /// <summary>The attributes of one layout element, as IAttributeSet.</summary>
    public class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly XElement element;
        public XmlAttributeSet(XElement element) { this.element = element; }
        public string GetAttributeValue(string namespaceUri, string name) =>
            (namespaceUri == null ? element.Attribute(name) : element.Attribute(XName.Get(name, namespaceUri)))?.Value;
    }

    public static class Layouts
    {
        public const string AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly XNamespace A = AndroidNs;

        public static View Inflate(Context context, int layoutId)
        {
            var dev = Device.Current;
            var name = dev.NameOf("Layout", layoutId) ?? throw new InvalidOperationException("no layout with id " + layoutId);
            return InflateFile(context, name, null);
        }

        static View InflateFile(Context context, string name, ViewGroup parent)
        {
            var path = Path.Combine(Device.Current.AppDir, "Resources", "layout", name + ".xml");
            if (!File.Exists(path)) throw new InvalidOperationException("Binary XML file: layout not found " + path);
            var root = XDocument.Load(path).Root;
            // A <merge> root with no parent has its children wrapped in a new FrameLayout here,
            // where Android's LayoutInflater throws an InflateException.
            if (root.Name.LocalName == "merge")
            {
                var holder = parent ?? new FrameLayout(context);
                foreach (var c in root.Elements()) Build(context, c, holder);
                return parent == null ? holder : null;
            }
            return Build(context, root, parent);
        }

        /// <summary>Creates the view for an element (adding it to <paramref name="parent"/> if given) and returns it.</summary>
        static View Build(Context context, XElement el, ViewGroup parent)
        {
            var tag = el.Name.LocalName;
            // <requestFocus> and <tag> are dropped here, while on Android they give the parent
            // focus or set a keyed tag on it.
            if (tag == "requestFocus" || tag == "tag") return null;
            View view;
            if (tag == "include")
            {
                var layout = (string)el.Attribute("layout") ?? "";
                view = InflateFile(context, layout.Substring(layout.IndexOf('/') + 1), parent);
                if (view == null) return null;       // a <merge> went straight into parent
                ApplyCommon(view, el, false);
                return view;
            }
            if (tag == "fragment")
            {
                var cls = (string)el.Attribute(A + "name") ?? (string)el.Attribute("class") ?? "";
                // Fragments are not instantiated here: a map fragment becomes a MapView and any
                // other fragment becomes an empty FrameLayout.
                if (cls.EndsWith("MapFragment", StringComparison.Ordinal) || cls.EndsWith("SupportMapFragment", StringComparison.Ordinal))
                {
                    var mv = new Android.Gms.Maps.MapView(context);
                    ApplyCommon(mv, el, true);
                    var f = new Android.Gms.Maps.MapFragment { Id = mv.Id, View = mv, Activity = context as Activity };
                    if (context is Activity act) act.fragments.byId[mv.Id] = f;
                    view = mv;
                }
                else { view = new FrameLayout(context); ApplyCommon(view, el, true); }
                parent?.AddView(view);
                return view;
            }
            if (tag == "view") tag = (string)el.Attribute("class") ?? "View";

            var type = Resolve(tag);
            // An unknown class becomes a LinearLayout or a plain View here, where Android throws
            // an InflateException.
            if (type == null) type = el.HasElements ? typeof(LinearLayout) : typeof(View);
            var attrs = new XmlAttributeSet(el);
            var ci = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            view = ci != null ? (View)ci.Invoke(new object[] { context, attrs }) : (View)Activator.CreateInstance(type, context);
            ApplyCommon(view, el, true);
            ApplyOwn(view, el);
            parent?.AddView(view);
            if (view is ViewGroup g) foreach (var c in el.Elements()) Build(context, c, g);
            return view;
        }

        static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

        static Type Resolve(string tag)
        {
            lock (cache)
            {
                if (cache.TryGetValue(tag, out var t)) return t;
                if (tag.IndexOf('.') < 0)
                {
                    var asm = typeof(View).Assembly;
                    t = asm.GetType("Android.Widget." + tag) ?? asm.GetType("Android.Views." + tag) ?? asm.GetType("Android.Webkit." + tag);
                }
                else if (tag.EndsWith(".ViewPager", StringComparison.Ordinal)) t = typeof(Android.Support.V4.View.ViewPager);
                else if (tag.EndsWith(".MapView", StringComparison.Ordinal)) t = typeof(Android.Gms.Maps.MapView);
                else
                {
                    foreach (var asm in new[] { Device.Current.AppAssembly, typeof(View).Assembly })
                    {
                        t = Device.TypesOf(asm).FirstOrDefault(x => string.Equals(x.FullName, tag, StringComparison.OrdinalIgnoreCase) && typeof(View).IsAssignableFrom(x));
                        if (t != null) break;
                    }
                }
                if (t != null && !typeof(View).IsAssignableFrom(t)) t = null;
                return cache[tag] = t;
            }
        }

        internal static void ClearCache() { lock (cache) cache.Clear(); }

        static void ApplyCommon(View v, XElement el, bool layoutSize)
        {
            var id = (string)el.Attribute(A + "id");
            if (!string.IsNullOrEmpty(id) && id.Contains('/'))
            {
                var name = id.Substring(id.IndexOf('/') + 1);
                v.Id = Device.Current.IdFor(name);
                v.idName = name;
            }
            switch ((string)el.Attribute(A + "visibility"))
            {
                case "gone": v.Visibility = ViewStates.Gone; break;
                case "invisible": v.Visibility = ViewStates.Invisible; break;
                case "visible": v.Visibility = ViewStates.Visible; break;
            }
            var w = (string)el.Attribute(A + "layout_width");
            var h = (string)el.Attribute(A + "layout_height");
            // A missing layout_width defaults to match_parent here, where Android throws when it
            // builds the layout params.
            if (w != null || h != null || layoutSize)
                v.LayoutParameters = new ViewGroup.LayoutParams(Size(w ?? "match_parent"), Size(h ?? "wrap_content"));
        }

        static void ApplyOwn(View v, XElement el)
        {
            if ((string)el.Attribute(A + "enabled") == "false") v.Enabled = false;
            var alpha = (string)el.Attribute(A + "alpha");
            if (alpha != null && float.TryParse(alpha, NumberStyles.Float, CultureInfo.InvariantCulture, out var a)) v.Alpha = a;
            if (v is TextView tv)
            {
                var text = (string)el.Attribute(A + "text");
                if (text != null) tv.Text = Device.Current.StringValue(text);
                var hint = (string)el.Attribute(A + "hint");
                if (hint != null) tv.Hint = Device.Current.StringValue(hint);
            }
            if (v is CompoundButton cb && (string)el.Attribute(A + "checked") == "true") cb.Checked = true;
            if (v is ImageView iv)
            {
                var src = (string)el.Attribute(A + "src") ?? (string)el.Attribute(XName.Get("srcCompat", "http://schemas.android.com/apk/res-auto"));
                if (src != null && src.StartsWith("@") && src.Contains('/'))
                    Device.Current.SetImageByName(iv, src.Substring(src.IndexOf('/') + 1));
            }
        }

        /// <summary>match_parent -1, wrap_content -2, "48dp"/"48sp" 144 px (density 3), "10px" 10.</summary>
        static int Size(string s)
        {
            if (s == "match_parent" || s == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            if (s == "wrap_content" || string.IsNullOrEmpty(s)) return ViewGroup.LayoutParams.WrapContent;
            var num = new string(s.TakeWhile(ch => char.IsDigit(ch) || ch == '.').ToArray());
            if (!double.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out var n)) return ViewGroup.LayoutParams.WrapContent;
            // Every unit but px is scaled by a fixed factor of 3 here, so "48dp", "48sp" and even
            // "48pt" all give 144, where Android converts each unit with the device's display
            // metrics.
            return s.EndsWith("px") ? (int)n : (int)Math.Round(n * 3);
        }
    }
}
