// Stand-in for Mono.Android's Android.App (Activity, Application, AlertDialog, Fragment) as the app calls it.
// Lifecycle and navigation are driven by Android.StandIn.Device.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.StandIn;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool NoHistory { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
    }

    public class Activity : Context
    {
        internal Android.Widget.FrameLayout content;
        internal readonly FragmentManager fragments = new FragmentManager();
        internal Intent intent;
        internal bool finished, created;

        public Activity() { }
        public Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Intent Intent { get => intent ?? (intent = new Intent()); set => intent = value; }
        public Application Application => Device.Current?.App;
        public FragmentManager FragmentManager => fragments;
        public Window Window { get; } = new Window();
        public IWindowManager WindowManager => Window.WindowManager;
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public bool IsFinishing => finished;
        public string Title { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        public virtual void OnBackPressed() { Finish(); }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        internal void DoCreate(Bundle b) => OnCreate(b);
        internal void DoStart() => OnStart();
        internal void DoRestart() => OnRestart();
        internal void DoResume() => OnResume();
        internal void DoPause() => OnPause();
        internal void DoStop() => OnStop();
        internal void DoDestroy() => OnDestroy();
        internal void DoNewIntent(Intent i) => OnNewIntent(i);

        public void SetContentView(int layoutResId)
        {
            SetContentView(new LayoutInflater(this).Inflate(layoutResId, null));
        }

        public void SetContentView(View view)
        {
            content = new Android.Widget.FrameLayout(this) { Id = Android.Resource.Id.Content };
            content.AddView(view);
        }

        public View FindViewById(int id) => content?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public void Finish() { Device.Current?.FinishActivity(this); }
        /// <summary>
        /// Every action goes to Device.Post with no check of the current thread, while Android's
        /// runOnUiThread runs the action at once when it is already called on the UI thread.
        /// </summary>
        public void RunOnUiThread(Action action) { Device.Current.Post(action); }
    }

    public class Application : Context
    {
        public Application() { }
        public Application(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public static Context Context => Device.Current?.App;

        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }

        internal readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { callbacks.Add(callback); }
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { callbacks.Remove(callback); }

        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
        }
    }

    public class Fragment : Java.Lang.Object
    {
        public int Id { get; internal set; }
        public View View { get; internal set; }
        public Activity Activity { get; internal set; }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Dictionary<int, Fragment> byId = new Dictionary<int, Fragment>();
        public Fragment FindFragmentById(int id) => byId.TryGetValue(id, out var f) ? f : null;
    }

    public class AlertDialog : Java.Lang.Object, IDialogInterface
    {
        internal string title, message;
        internal string[] items;
        internal string positive, negative;
        internal EventHandler<DialogClickEventArgs> onPositive, onNegative, onItem;
        internal Context owner;
        internal bool cancelable = true;
        public bool IsShowing { get; internal set; }

        public void SetTitle(string title) { this.title = title; }
        public void SetMessage(string message) { this.message = message; }
        public void SetCancelable(bool flag) { cancelable = flag; }
        public void Show() { Device.Current?.ShowDialog(this); }
        public event EventHandler CancelEvent;
        public void Cancel() { Dismiss(); CancelEvent?.Invoke(this, EventArgs.Empty); }
        public void Dismiss() { Device.Current?.DismissDialog(this); }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog d = new AlertDialog();
            public Builder(Context context) { d.owner = context; }
            public Builder SetTitle(string title) { d.title = title; return this; }
            public Builder SetMessage(string message) { d.message = message; return this; }
            public Builder SetCancelable(bool cancelable) { d.cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { d.positive = text; d.onPositive = handler; return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { d.negative = text; d.onNegative = handler; return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { d.items = items; d.onItem = handler; return this; }
            /// <summary>
            /// Every call returns the one dialog this builder has filled, so two Create calls give
            /// the same object and later setter calls change it; Android's
            /// AlertDialog.Builder.create builds a new dialog each time.
            /// </summary>
            public AlertDialog Create() => d;
            public AlertDialog Show() { d.Show(); return d; }
        }
    }
}
