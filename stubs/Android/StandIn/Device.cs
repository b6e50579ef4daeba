// Part of the Android stand-in: the device. It stands in for what Android itself does around an app:
// starting the process ([Application] class, MainLauncher activity), the back stack with launch modes and
// the lifecycle order, the process lifecycle (ON_START/ON_STOP), the UI thread, dialogs and toasts,
// handing intents to other apps, permissions from the manifest, GPS, and printing the screen as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.App;
using Android.Arch.Lifecycle;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Android.StandIn
{
    public class DialogInfo
    {
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public string[] Items { get; internal set; }
        public string Positive { get; internal set; }
        public string Negative { get; internal set; }
        public bool Cancelable { get; internal set; }
    }

    public class Device
    {
        static Device current;
        public static Device Current => current;

        /// <summary>How long the device waits without any activity for work it cannot see finishing (ms).</summary>
        public static int QuietMs { get; set; } = 3000;
        /// <summary>The longest a command waits for the app to settle (ms).</summary>
        public static int SettleCapMs { get; set; } = 60000;

        readonly Assembly app;
        readonly UiThreadContext ui = new UiThreadContext();
        readonly List<Activity> stack = new List<Activity>();
        readonly List<AlertDialog> dialogs = new List<AlertDialog>();
        readonly List<string> handedOn = new List<string>(), toasts = new List<string>();
        readonly List<string> news = new List<string>();
        readonly Dictionary<string, Dictionary<string, int>> ids = new Dictionary<string, Dictionary<string, int>>();
        readonly Dictionary<string, Dictionary<int, string>> names = new Dictionary<string, Dictionary<int, string>>();
        readonly HashSet<string> declared = new HashSet<string>();
        readonly HashSet<Activity> started = new HashSet<Activity>(), resumed = new HashSet<Activity>();
        int nextId = 0x7f0f0000;
        Dictionary<string, string> strings;
        int errorsShown;

        public Device(Assembly app)
        {
            this.app = app;
            AppDir = System.IO.Path.GetDirectoryName(app.Location);
            current?.Clear();
            current = this;
            ProcessLifecycleOwner.Reset();
            Plugin.CurrentActivity.CrossCurrentActivity.Reset();
            Layouts.ClearCache();
            ReadResourceIds();
            ReadManifest();
            // On Android the app's data folder always exists; .NET gives "" for a Personal folder that doesn't.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));
        }

        public Assembly AppAssembly => app;
        public string AppDir { get; }
        public string PackageName { get; private set; }
        public string VersionName { get; private set; }
        public int VersionCode { get; private set; }
        public Application App { get; private set; }
        public Activity Activity => stack.LastOrDefault();
        public string ActivityName => Activity?.GetType().Name;
        public IList<string> HandedOn => handedOn;
        public IList<string> Toasts => toasts;
        /// <summary>Exceptions the app threw on the UI thread (on Android: a crash).</summary>
        public IList<Exception> Errors => ui.Errors;
        internal double[] Gps { get; private set; }

        void Clear()
        {
            stack.Clear(); dialogs.Clear(); started.Clear(); resumed.Clear();
        }

        // ---------- resources ----------

        internal static IEnumerable<Type> TypesOf(Assembly a)
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        void ReadResourceIds()
        {
            foreach (var kind in new[] { "Layout", "Id", "Drawable", "Raw" }) { ids[kind] = new Dictionary<string, int>(); names[kind] = new Dictionary<int, string>(); }
            foreach (var t in TypesOf(app).Where(t => t.Name == "Resource" && t.DeclaringType == null))
                foreach (var nested in t.GetNestedTypes())
                {
                    if (!ids.ContainsKey(nested.Name)) continue;
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                        if (f.FieldType == typeof(int))
                        {
                            var v = (int)f.GetValue(null);
                            ids[nested.Name][f.Name] = v;
                            names[nested.Name][v] = f.Name;
                        }
                }
        }

        void ReadManifest()
        {
            var path = System.IO.Path.Combine(AppDir, "AndroidManifest.xml");
            if (!File.Exists(path)) return;
            var doc = XDocument.Load(path);
            PackageName = (string)doc.Root.Attribute("package");
            VersionName = (string)doc.Root.Attribute(XName.Get("versionName", Layouts.AndroidNs));
            int.TryParse((string)doc.Root.Attribute(XName.Get("versionCode", Layouts.AndroidNs)), out var code);
            VersionCode = code;
            foreach (var e in doc.Root.Elements("uses-permission"))
            {
                var n = (string)e.Attribute(XName.Get("name", Layouts.AndroidNs));
                if (n != null) declared.Add(n);
            }
        }

        internal bool IsDeclared(string permission) => declared.Contains(permission);

        internal string NameOf(string kind, int id) => names[kind].TryGetValue(id, out var n) ? n : null;

        internal int IdFor(string name)
        {
            if (ids["Id"].TryGetValue(name, out var id)) return id;
            id = nextId++;
            ids["Id"][name] = id; names["Id"][id] = name;
            return id;
        }

        /// <summary>Name of a drawable or raw resource id (for the screen print).</summary>
        internal string ResourceName(int id) => NameOf("Drawable", id) ?? NameOf("Raw", id) ?? ("#" + id);

        internal string ResourceFile(string name)
        {
            var res = System.IO.Path.Combine(AppDir, "Resources");
            if (!Directory.Exists(res)) return null;
            foreach (var folder in new[] { "drawable", "raw", "mipmap" })
                foreach (var dir in Directory.GetDirectories(res, folder + "*").OrderBy(d => d.Length).ThenBy(d => d, StringComparer.Ordinal))
                {
                    var f = Directory.GetFiles(dir, name + ".*").OrderBy(x => x, StringComparer.Ordinal).FirstOrDefault();
                    if (f != null) return f;
                }
            return null;
        }

        internal Bitmap DecodeResourceFile(int id)
        {
            var name = NameOf("Drawable", id) ?? NameOf("Raw", id);
            var file = name == null ? null : ResourceFile(name);
            if (file == null) return null;
            var b = BitmapFactory.DecodeFile(file);
            if (b != null) b.Source = name;
            return b;
        }

        internal void SetImageByName(ImageView iv, string name)
        {
            if (ids["Drawable"].TryGetValue(name, out var id) || ids["Raw"].TryGetValue(name, out id)) { iv.SetImageResource(id); return; }
            var file = ResourceFile(name);
            iv.SetImageDrawable(new BitmapDrawable(() => { var b = file == null ? null : BitmapFactory.DecodeFile(file); if (b != null) b.Source = name; return b; }) { Name = name });
        }

        internal string StringValue(string text)
        {
            if (!text.StartsWith("@string/")) return text;
            if (strings == null)
            {
                strings = new Dictionary<string, string>();
                // Only Resources/values is read, so qualifier folders such as values-de for other
                // locales are never used here, whereas Android picks them from the device
                // configuration.
                var dir = System.IO.Path.Combine(AppDir, "Resources", "values");
                if (Directory.Exists(dir))
                    foreach (var f in Directory.GetFiles(dir, "*.xml"))
                        foreach (var s in XDocument.Load(f).Root.Elements("string")) strings[(string)s.Attribute("name")] = s.Value;
            }
            var key = text.Substring(8);
            // A name missing from the values files gives the name itself in this stub, while on
            // Android an unresolved @string reference fails the build.
            return strings.TryGetValue(key, out var v) ? v : key;
        }

        internal string AssetPath(string name) => System.IO.Path.Combine(AppDir, "Assets", name.TrimStart('/'));

        // ---------- UI thread ----------

        public void Post(Action action) => ui.Post(_ => action(), null);
        internal void PostDelayed(Action action, long ms) => ui.PostDelayed(action, ms);

        /// <summary>Pumps the UI queue until the app is idle (see UiThreadContext.Pump).</summary>
        public void Settle() => ui.Pump(QuietMs, SettleCapMs, () => dialogs.Count > 0);

        void Do(Action action) { ui.RunHere(action); Settle(); }

        // ---------- process and activities ----------

        public void Start()
        {
            Do(() =>
            {
                var appType = TypesOf(app).FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null && typeof(Application).IsAssignableFrom(t));
                App = appType != null ? (Application)Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer) : new Application();
                App.OnCreate();
                var main = TypesOf(app).FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                    ?? throw new InvalidOperationException("no activity with MainLauncher = true");
                Post(() => Launch(main, new Intent()));
            });
        }

        /// <summary>Like "am start": starts an activity of the app by class name (short or full) with string extras.</summary>
        public void StartActivity(string className, IDictionary<string, string> extras)
        {
            Do(() =>
            {
                var t = FindActivityType(className) ?? throw new ActivityNotFoundException("no activity " + className);
                var i = new Intent();
                // Every extra is put as a string here, whereas am start gives typed extras through
                // flags such as --ei and --ez.
                if (extras != null) foreach (var kv in extras) i.PutExtra(kv.Key, kv.Value);
                Post(() => Launch(t, i));
            });
        }

        Type FindActivityType(string name) => TypesOf(app).FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && (t.FullName == name || t.Name == name || string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase)));

        /// <summary>Context.StartActivity: an app activity is started (on the queue); anything else is handed on or not found.</summary>
        internal void StartActivity(Context from, Intent intent)
        {
            Type target = intent.ComponentType;
            if (target == null && intent.ClassPackage != null)
            {
                // Rule: the only installed app is this one; other apps' classes (e.g. the maps app) are not found.
                if (intent.ClassPackage == PackageName) target = FindActivityType(intent.ClassName);
                if (target == null) throw new ActivityNotFoundException("Unable to find explicit activity class {" + intent.ClassPackage + "/" + intent.ClassName + "}");
            }
            if (target != null)
            {
                // Any Activity subclass is launched here, with or without an [Activity] attribute,
                // while Android throws ActivityNotFoundException for an activity that is not
                // declared in the manifest.
                if (!typeof(Activity).IsAssignableFrom(target)) throw new ActivityNotFoundException("not an activity: " + target);
                pendingLaunches++;
                Post(() => { pendingLaunches--; Launch(target, intent); });
                return;
            }
            if (intent.Action == null) throw new ActivityNotFoundException("No Activity found to handle Intent");
            var sb = new StringBuilder(intent.Action);
            if (intent.Data != null) sb.Append(' ').Append(intent.Data);
            if (intent.Type != null) sb.Append(' ').Append(intent.Type);
            foreach (var kv in intent.Extras) sb.Append(' ').Append(kv.Key).Append('=').Append(OneLine(kv.Value));
            // Every implicit intent with an action is recorded as handed on; on Android it throws
            // ActivityNotFoundException when no installed app matches its action, data and type.
            HandOn(sb.ToString());
        }

        internal void HandOn(string what)
        {
            var line = "HANDED ON: " + what;
            handedOn.Add(line); news.Add(line);
        }

        internal void AddToast(string text)
        {
            toasts.Add(text); news.Add("[toast] " + OneLine(text));
        }

        void Callbacks(Action<Application.IActivityLifecycleCallbacks> call)
        {
            if (App != null) foreach (var c in App.callbacks.ToList()) call(c);
        }

        void ProcessEvent(Type attribute)
        {
            foreach (var o in ProcessLifecycleOwner.Instance.Lifecycle.observers.ToList())
                foreach (var m in o.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                    if (m.GetCustomAttribute(attribute) != null && m.GetParameters().Length == 0) m.Invoke(o, null);
        }

        void StepStart(Activity a, bool restart)
        {
            if (started.Contains(a)) return;
            if (restart) a.DoRestart();
            a.DoStart();
            Callbacks(c => c.OnActivityStarted(a));
            started.Add(a);
            // Only ON_START and ON_STOP reach process observers in this stub, whereas AndroidX
            // ProcessLifecycleOwner also sends ON_CREATE, ON_RESUME and ON_PAUSE.
            if (started.Count == 1) ProcessEvent(typeof(Lifecycle.Event.OnStartAttribute));
        }

        void StepResume(Activity a)
        {
            if (resumed.Contains(a)) return;
            a.DoResume(); Callbacks(c => c.OnActivityResumed(a)); resumed.Add(a);
        }

        void StepPause(Activity a)
        {
            if (!resumed.Remove(a)) return;
            a.DoPause(); Callbacks(c => c.OnActivityPaused(a));
        }

        void StepStop(Activity a)
        {
            if (!started.Remove(a)) return;
            a.DoStop(); Callbacks(c => c.OnActivityStopped(a));
            // ON_STOP is sent at once here, whereas ProcessLifecycleOwner waits about 700 ms after
            // the last activity stops, so that a quick stop and start, as on rotation, sends no
            // event.
            if (started.Count == 0) ProcessEvent(typeof(Lifecycle.Event.OnStopAttribute));
        }

        void StepDestroy(Activity a)
        {
            StepPause(a); StepStop(a);
            a.DoDestroy(); Callbacks(c => c.OnActivityDestroyed(a));
            dialogs.RemoveAll(d => d.owner == a);
        }

        bool background;
        // Starts asked for and not yet run: an activity finished before them does not resume the one below.
        int pendingLaunches;

        void Launch(Type type, Intent intent)
        {
            var top = Activity;
            var mode = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? LaunchMode.Multiple;
            // SingleInstance is handled like SingleTask within the one stack; on Android a
            // singleInstance activity sits alone in its own task, and the activities it starts go
            // into another task.
            var existing = mode == LaunchMode.SingleTask || mode == LaunchMode.SingleInstance ? stack.LastOrDefault(a => a.GetType() == type)
                : mode == LaunchMode.SingleTop && top?.GetType() == type ? top : null;
            if (existing != null)
            {
                if (top != null) StepPause(top);
                // As on Android, the reused activity keeps its Intent; the new one only comes to OnNewIntent.
                var above = stack.Skip(stack.IndexOf(existing) + 1).ToList();
                foreach (var a in above) stack.Remove(a);
                if (!background) StepStart(existing, true);
                existing.DoNewIntent(intent);
                if (!background) StepResume(existing);
                foreach (var a in Enumerable.Reverse(above)) { a.finished = true; StepDestroy(a); }
                return;
            }
            var act = (Activity)Activator.CreateInstance(type);
            act.Intent = intent;
            if (top != null) StepPause(top);
            stack.Add(act);
            act.DoCreate(null); act.created = true;
            Callbacks(c => c.OnActivityCreated(act, null));
            if (background) return;
            StepStart(act, false);
            StepResume(act);
            if (top != null) StepStop(top);
        }

        internal void FinishActivity(Activity a)
        {
            if (a.finished) return;
            a.finished = true;
            Post(() =>
            {
                if (!stack.Contains(a)) return;
                bool wasTop = Activity == a;
                if (wasTop) StepPause(a);
                stack.Remove(a);
                var below = Activity;
                if (wasTop && below != null && !background && pendingLaunches == 0) { StepStart(below, true); StepResume(below); }
                StepDestroy(a);
            });
        }

        public void Back()
        {
            Do(() =>
            {
                var d = TopDialog;
                if (d != null) { if (d.cancelable) d.Cancel(); return; }
                Activity?.OnBackPressed();
            });
        }

        /// <summary>Home button: the top activity pauses and stops; the process gets ON_STOP.</summary>
        public void Background()
        {
            Do(() => { var a = Activity; background = true; if (a != null) { StepPause(a); StepStop(a); } });
        }

        /// <summary>Back to the app: the top activity restarts (process ON_START) and resumes.</summary>
        public void Foreground()
        {
            Do(() => { var a = Activity; background = false; if (a != null) { StepStart(a, true); StepResume(a); } });
        }

        // ---------- dialogs ----------

        internal void ShowDialog(AlertDialog d)
        {
            d.IsShowing = true;
            dialogs.Remove(d); dialogs.Add(d);
        }

        internal void DismissDialog(AlertDialog d) { d.IsShowing = false; dialogs.Remove(d); }

        /// <summary>A dialog shows over the activity it was built for; it goes with that activity.</summary>
        AlertDialog TopDialog => dialogs.LastOrDefault(d => !(d.owner is Activity) || d.owner == Activity);

        public DialogInfo Dialog
        {
            get
            {
                var d = TopDialog;
                return d == null ? null : new DialogInfo { Title = d.title, Message = d.message, Items = d.items, Positive = d.positive, Negative = d.negative, Cancelable = d.cancelable };
            }
        }

        public void DialogItem(int index)
        {
            var d = TopDialog ?? throw new InvalidOperationException("no dialog open");
            if (d.items == null || index < 0 || index >= d.items.Length) throw new ArgumentOutOfRangeException(nameof(index));
            Do(() => { DismissDialog(d); d.onItem?.Invoke(d, new DialogClickEventArgs(index)); });
        }

        /// <summary>Presses the dialog button with this text (-1 positive, -2 negative as Android).</summary>
        public void DialogButton(string text)
        {
            var d = TopDialog ?? throw new InvalidOperationException("no dialog open");
            EventHandler<DialogClickEventArgs> h; int which;
            if (text == d.positive) { h = d.onPositive; which = -1; }
            else if (text == d.negative) { h = d.onNegative; which = -2; }
            else throw new ArgumentException("no button " + text);
            Do(() => { DismissDialog(d); h?.Invoke(d, new DialogClickEventArgs(which)); });
        }

        // ---------- views ----------

        View Root => Activity?.content;

        public T View<T>(string idName) where T : View
        {
            if (!ids["Id"].TryGetValue(idName, out var id)) return null;
            return Root?.FindViewById(id) as T;
        }

        /// <summary>An open dialog is modal: the screen under it takes no input.</summary>
        View Need(string idName) => TopDialog != null ? throw new InvalidOperationException("a dialog is open: answer it first")
            : View<View>(idName) ?? throw new ArgumentException($"no view '{idName}' in {ActivityName}");

        /// <summary>Clicks a shown view; a disabled one ignores the tap (as on Android), a hidden one can't be tapped.</summary>
        public void Tap(string idName)
        {
            var v = Need(idName);
            for (var p = v; p != null; p = p.parent)
                if (p.Visibility != ViewStates.Visible) throw new InvalidOperationException($"'{idName}' is not visible");
            if (!v.Enabled) { Settle(); return; }
            Do(() => { if (v is CompoundButton cb) cb.Toggle(); v.PerformClick(); });
        }

        public void Type(string idName, string text)
        {
            var v = Need(idName) as TextView ?? throw new ArgumentException(idName + " is not a text field");
            Do(() => v.Text = text);
        }

        public void Touch(string idName, int x, int y)
        {
            var v = Need(idName);
            Do(() =>
            {
                v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, x, y));
                v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, x, y));
            });
        }

        ListView NeedList(string id) => Need(id) as ListView ?? throw new ArgumentException(id + " is not a list");

        View RowView(ListView lv, int row)
        {
            var ad = lv.Adapter ?? throw new InvalidOperationException("list has no adapter");
            if (row < 0 || row >= ad.Count) throw new ArgumentOutOfRangeException(nameof(row), $"row {row} of {ad.Count}");
            // Each call builds a new row view with no convertView, and that view is never added to
            // the list, so changes the app makes to it do not appear on screen; on Android an item
            // click gets the row view that is already shown.
            return ad.GetView(row, null, lv);
        }

        public void PickRow(string listIdName, int row)
        {
            var lv = NeedList(listIdName);
            Do(() => { var v = RowView(lv, row); lv.PerformItemClick(v, row, lv.Adapter.GetItemId(row)); });
        }

        public void TapInRow(string listIdName, int row, string idName)
        {
            var lv = NeedList(listIdName);
            Do(() =>
            {
                var v = RowView(lv, row);
                var target = ids["Id"].TryGetValue(idName, out var id) ? v.FindViewById(id) : null;
                if (target == null) throw new ArgumentException($"no '{idName}' in row {row}");
                target.PerformClick();
            });
        }

        public IList<string> Rows(string listIdName)
        {
            // Reading is no input: the rows under an open dialog can still be read (and printed).
            var lv = View<View>(listIdName) as ListView ?? throw new ArgumentException(listIdName + " is not a list");
            var rows = new List<string>();
            ui.RunHere(() =>
            {
                var ad = lv.Adapter;
                if (ad == null) return;
                for (int i = 0; i < ad.Count; i++)
                {
                    var texts = new List<string>();
                    CollectTexts(ad.GetView(i, null, lv), texts);
                    rows.Add(string.Join(" | ", texts));
                }
            });
            return rows;
        }

        static void CollectTexts(View v, List<string> texts)
        {
            if (v == null || v.Visibility != ViewStates.Visible) return;
            if (v is TextView tv && !string.IsNullOrWhiteSpace(tv.Text)) texts.Add(OneLine(tv.Text));
            if (v is ViewGroup g) foreach (var c in g.Children) CollectTexts(c, texts);
        }

        // ---------- location and map ----------

        public void SetGps(double lat, double lng)
        {
            Gps = new[] { lat, lng };
            Do(() => { foreach (var m in Maps()) m.ReportLocation(); });
        }

        IEnumerable<GoogleMap> Maps() => All(Root).OfType<MapView>().Select(m => m.Map);

        GoogleMap NeedMap() => Maps().FirstOrDefault() ?? throw new InvalidOperationException("no map on " + ActivityName);

        public void MoveMap(double lat, double lng, float zoom)
        {
            var map = NeedMap();
            Do(() => map.MoveCamera(CameraUpdateFactory.NewCameraPosition(new Android.Gms.Maps.Model.CameraPosition(new Android.Gms.Maps.Model.LatLng(lat, lng), zoom, 0, 0))));
        }

        Android.Gms.Maps.Model.Marker NeedMarker(GoogleMap map, string title) =>
            map.markers.FirstOrDefault(m => m.Title == title) ?? throw new ArgumentException("no marker " + title);

        public void TapMarker(string title) { var map = NeedMap(); var m = NeedMarker(map, title); Do(() => map.TapMarker(m)); }
        public void TapInfoWindow(string title) { var map = NeedMap(); var m = NeedMarker(map, title); Do(() => map.TapInfoWindow(m)); }

        static IEnumerable<View> All(View v)
        {
            if (v == null) yield break;
            yield return v;
            if (v is ViewGroup g) foreach (var c in g.Children) foreach (var d in All(c)) yield return d;
        }

        // ---------- screen ----------

        public string Screen()
        {
            var sb = new StringBuilder();
            sb.Append("== ").Append(ActivityName ?? "(no activity)").Append(background ? " (background)" : "").Append('\n');
            if (Root != null) Print(Root, 0, sb);
            var d = TopDialog;
            if (d != null)
            {
                sb.Append("[dialog] ").Append(OneLine(d.title ?? "")).Append(" / ").Append(OneLine(d.message ?? "")).Append('\n');
                if (d.items != null) for (int i = 0; i < d.items.Length; i++) sb.Append("  ").Append(i).Append(". ").Append(OneLine(d.items[i])).Append('\n');
                var buttons = new[] { d.positive, d.negative }.Where(b => b != null).Select(b => "[" + b + "]").ToList();
                if (buttons.Count > 0) sb.Append("  ").Append(string.Join(" ", buttons)).Append('\n');
            }
            foreach (var n in news) sb.Append(n).Append('\n');
            news.Clear();
            for (; errorsShown < ui.Errors.Count; errorsShown++) sb.Append("[error] ").Append(OneLine(ui.Errors[errorsShown].GetType().Name + ": " + ui.Errors[errorsShown].Message)).Append('\n');
            return sb.ToString();
        }

        void Print(View v, int depth, StringBuilder sb)
        {
            bool shown = v.Visibility == ViewStates.Visible;
            if (v.idName != null)
            {
                sb.Append(' ', depth * 2).Append(v.idName).Append(' ').Append(v.GetType().Name);
                if (v is TextView tv && !string.IsNullOrEmpty(tv.Text)) sb.Append(" \"").Append(Cut(OneLine(tv.Text), 100)).Append('"');
                if (v.Visibility == ViewStates.Gone) sb.Append(" gone");
                if (v.Visibility == ViewStates.Invisible) sb.Append(" hidden");
                if (!v.Enabled) sb.Append(" disabled");
                if (v.Alpha < 1f) sb.Append(" alpha=").Append(v.Alpha.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
                if (v is CompoundButton cb && cb.Checked) sb.Append(" checked");
                if (v is ImageView iv && iv.ImageName != null) sb.Append(" image=").Append(iv.ImageName);
                if (v.BackgroundColor.HasValue) sb.Append(" bg=").Append(v.BackgroundColor.Value.Hex);
                if (v is WebView wv)
                {
                    if (wv.Page != null) sb.Append(" page=").Append(wv.Page);
                    if (wv.LastScript != null) sb.Append(" js=").Append(Script(wv.LastScript));
                }
                if (v is Android.Support.V4.View.ViewPager vp && vp.Adapter != null) sb.Append(" page=").Append(vp.CurrentItem).Append('/').Append(vp.Adapter.Count);
                sb.Append('\n');
                if (!shown) return;
                if (v is ListView lv && lv.Adapter != null)
                {
                    var rows = Rows(v.idName);
                    for (int i = 0; i < rows.Count && i < 50; i++) sb.Append(' ', depth * 2 + 2).Append('[').Append(i).Append("] ").Append(Cut(rows[i], 160)).Append('\n');
                    if (rows.Count > 50) sb.Append(' ', depth * 2 + 2).Append("... ").Append(rows.Count).Append(" rows\n");
                }
                if (v is MapView mv) PrintMap(mv.Map, depth + 1, sb);
                depth++;
            }
            else if (!shown) return;
            if (v is ViewGroup g && !(v is ListView)) foreach (var c in g.Children) Print(c, depth, sb);
        }

        static void PrintMap(GoogleMap map, int depth, StringBuilder sb)
        {
            var c = map.CameraPosition;
            sb.Append(' ', depth * 2).Append("camera=").Append(c.Target).Append(" zoom=").Append(c.Zoom.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture));
            if (map.MyLocationEnabled) sb.Append(" my-location");
            sb.Append('\n');
            foreach (var m in map.markers.OrderBy(m => m.Title, StringComparer.Ordinal))
                sb.Append(' ', depth * 2).Append("marker \"").Append(m.Title).Append("\" ").Append(m.Position).Append(m.IsInfoWindowShown ? " [info]" : "").Append('\n');
        }

        /// <summary>"javascript:F(\"a\",\"b\")" shown as F("a", "b") with the JS string escapes undone and markup removed.</summary>
        public static string Script(string js)
        {
            var body = js.StartsWith("javascript:") ? js.Substring(11) : js;
            var m = Regex.Match(body, @"^\s*([\w.]+)\s*\((.*)\)\s*;?\s*$", RegexOptions.Singleline);
            if (!m.Success) return Cut(OneLine(body), 160);
            var args = ScriptArgs(js).Select(a => "\"" + Cut(OneLine(Regex.Replace(a, "<[^>]*>", " ")), 120) + "\"");
            return m.Groups[1].Value + "(" + string.Join(", ", args) + ")";
        }

        /// <summary>The string arguments of a "javascript:F(...)" call, decoded.</summary>
        public static IList<string> ScriptArgs(string js)
        {
            var res = new List<string>();
            int i = js.IndexOf('(');
            if (i < 0) return res;
            for (i++; i < js.Length; i++)
            {
                char q = js[i];
                if (q != '"' && q != '\'') continue;
                var sb = new StringBuilder();
                for (i++; i < js.Length && js[i] != q; i++)
                {
                    if (js[i] != '\\' || i + 1 >= js.Length) { sb.Append(js[i]); continue; }
                    char e = js[++i];
                    switch (e)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u' when i + 4 < js.Length: sb.Append((char)Convert.ToInt32(js.Substring(i + 1, 4), 16)); i += 4; break;
                        default: sb.Append(e); break;
                    }
                }
                res.Add(sb.ToString());
            }
            return res;
        }

        internal static string OneLine(string s) => s == null ? "" : Regex.Replace(s, @"\s+", " ").Trim();
        static string Cut(string s, int n) => s.Length <= n ? s : s.Substring(0, n) + "…";

        // ---------- command loop ----------

        const string Help = "commands: tap ID | type ID TEXT... | row LIST N | rowtap LIST N ID | item N | button TEXT | touch ID X Y | back | background | foreground | gps LAT LNG | map LAT LNG ZOOM | marker TITLE | info TITLE | start CLASS [key=value ...] | screen | quit";

        public int Run(TextReader input, TextWriter output)
        {
            output.Write(Screen());
            output.Flush();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var cmd = parts[0].ToLowerInvariant();
                string Rest(int from) => string.Join(" ", parts.Skip(from));
                double D(int k) => double.Parse(parts[k], System.Globalization.CultureInfo.InvariantCulture);
                if (cmd == "quit" || cmd == "exit") return 0;
                try
                {
                    switch (cmd)
                    {
                        case "tap": Tap(parts[1]); break;
                        case "type": Type(parts[1], Rest(2)); break;
                        case "row": PickRow(parts[1], int.Parse(parts[2])); break;
                        case "rowtap": TapInRow(parts[1], int.Parse(parts[2]), parts[3]); break;
                        case "item": DialogItem(int.Parse(parts[1])); break;
                        case "button": DialogButton(Rest(1)); break;
                        case "touch": Touch(parts[1], int.Parse(parts[2]), int.Parse(parts[3])); break;
                        case "back": Back(); break;
                        case "background": Background(); break;
                        case "foreground": Foreground(); break;
                        case "gps": SetGps(D(1), D(2)); break;
                        case "map": MoveMap(D(1), D(2), (float)D(3)); break;
                        case "marker": TapMarker(Rest(1)); break;
                        case "info": TapInfoWindow(Rest(1)); break;
                        case "start":
                            var extras = new Dictionary<string, string>();
                            foreach (var kv in parts.Skip(2)) { int e = kv.IndexOf('='); if (e > 0) extras[kv.Substring(0, e)] = kv.Substring(e + 1); }
                            StartActivity(parts[1], extras); break;
                        case "screen": Settle(); break;
                        default: output.WriteLine(Help); output.Flush(); continue;
                    }
                }
                catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is IndexOutOfRangeException || e is FormatException || e is ActivityNotFoundException)
                {
                    output.WriteLine("error: " + e.Message);
                }
                output.Write(Screen());
                output.Flush();
            }
            return 0;
        }
    }
}
