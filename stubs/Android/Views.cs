// Stand-in for Mono.Android's Android.Views (+ .Animations): views hold their state in memory; the device
// raises their events. LayoutInflater reads the app's Resources/layout/*.xml (see StandIn/Layouts.cs).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.StandIn;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags { NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Top = 48, Bottom = 80, Center = 17 }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

    public class MotionEvent : Java.Lang.Object
    {
        readonly float x, y;
        public MotionEvent(MotionEventActions action, float x, float y) { Action = action; this.x = x; this.y = y; }
        public MotionEventActions Action { get; }
        public float GetX() => x;
        public float GetY() => y;
    }

    public class View : Java.Lang.Object
    {
        internal ViewGroup parent;
        internal string idName;
        internal int? widthPx, heightPx;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyle) : this(context) { }
        public View(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Context Context { get; }
        public int Id { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewStates Visibility { get; set; }
        public float Alpha { get; set; } = 1f;
        public bool Enabled { get; set; } = true;
        /// <summary>
        /// Every view starts clickable here, while on Android a plain View is not clickable unless
        /// it is set so.
        /// </summary>
        public bool Clickable { get; set; } = true;
        public bool Focusable { get; set; } = true;
        public bool FocusableInTouchMode { get; set; }
        public bool HasFocus { get; private set; }
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public bool NestedScrollingEnabled { get; set; }
        public Android.Views.Animations.Animation Animation { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        public IViewParent Parent => parent;
        public int ScrollX { get; private set; }
        public int ScrollY { get; private set; }

        /// <summary>Colour set with SetBackgroundColor (null when never set).</summary>
        public Color? BackgroundColor { get; private set; }

        /// <summary>Width in pixels: the layout width if given, else the screen width.</summary>
        public int Width => widthPx ?? (LayoutParameters != null && LayoutParameters.Width > 0 ? LayoutParameters.Width : DisplayMetrics.ScreenWidth);
        /// <summary>
        /// Height is the fixed layout height or 0 here, and Width is the layout width or the screen
        /// width; on Android both are the measured size, which stays 0 until the view is laid out.
        /// </summary>
        public virtual int Height => heightPx ?? (LayoutParameters != null && LayoutParameters.Height > 0 ? LayoutParameters.Height : 0);

        public event EventHandler Click;
        public event EventHandler<TouchEventArgs> Touch;

        public void SetBackgroundColor(Color color) { BackgroundColor = color; }
        /// <summary>
        /// SetBackgroundResource, Invalidate and RequestLayout do nothing here.
        /// </summary>
        public void SetBackgroundResource(int resId) { }
        public void Invalidate() { }
        public void RequestLayout() { }
        public void SetScrollContainer(bool isScrollContainer) { }
        public virtual void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
        /// <summary>
        /// RequestFocus always succeeds here and leaves focus set on any other view, unlike
        /// Android, where focus moves away from the view that held it.
        /// </summary>
        public bool RequestFocus() { HasFocus = true; return true; }
        public void ClearFocus() { HasFocus = false; }
        public bool Post(Action action) { Device.Current.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Device.Current.PostDelayed(action, delayMillis); return true; }

        public View FindViewById(int id) => id == 0 ? null : Find(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        internal virtual View Find(int id) => Id == id ? this : null;

        /// <summary>What a tap does: raise Click (if anyone listens) and return whether someone did.</summary>
        public bool PerformClick()
        {
            var h = Click;
            if (h == null) return false;
            h(this, EventArgs.Empty);
            return true;
        }

        internal bool HasClick => Click != null;

        /// <summary>Delivers a touch: Touch listeners first (as Android), else OnTouchEvent.</summary>
        public bool DispatchTouchEvent(MotionEvent e)
        {
            var h = Touch;
            if (h != null) { var args = new TouchEventArgs(true, e); h(this, args); if (args.Handled) return true; }
            return OnTouchEvent(e);
        }

        /// <summary>
        /// Returns Clickable without raising Click here, while on Android a clickable view performs
        /// its click when the touch is released.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e) => Clickable;
        protected virtual void OnOverScrolled(int scrollX, int scrollY, bool clampedX, bool clampedY) { }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
    }

    public interface IViewParent : IJavaObject { }

    public class ViewGroup : View, IViewParent
    {
        internal readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public virtual void AddView(View child) { child.parent?.RemoveView(child); child.parent = this; children.Add(child); }
        public void AddView(View child, int index) { child.parent?.RemoveView(child); child.parent = this; children.Insert(index < 0 ? children.Count : index, child); }
        public void AddView(View child, LayoutParams lp) { child.LayoutParameters = lp; AddView(child); }
        public virtual void RemoveView(View child) { if (children.Remove(child)) child.parent = null; }
        public virtual void RemoveAllViews() { foreach (var c in children) c.parent = null; children.Clear(); }
        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) { }

        internal override View Find(int id)
        {
            if (Id == id) return this;
            foreach (var c in children) { var v = c.Find(id); if (v != null) return v; }
            return null;
        }

        internal IEnumerable<View> Children => children;

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, FillParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;
        internal LayoutInflater(Context context) { this.context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Layouts.Inflate(context, resource);
            // Without attachToRoot the root is ignored here, where Android still uses it to build
            // the inflated view's layout params.
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }
    }

    public class Window : Java.Lang.Object
    {
        public IWindowManager WindowManager { get; } = new WindowManagerImpl();
        class WindowManagerImpl : Java.Lang.Object, IWindowManager { public Display DefaultDisplay { get; } = new Display(); }
    }

    public interface IWindowManager : IJavaObject { Display DefaultDisplay { get; } }

    public class Display : Java.Lang.Object
    {
        /// <summary>
        /// GetMetrics leaves outMetrics unchanged here, where Android fills it with the display's
        /// size and density.
        /// </summary>
        public void GetMetrics(DisplayMetrics outMetrics) { }
        public int Width => DisplayMetrics.ScreenWidth;
        public int Height => DisplayMetrics.ScreenHeight;
    }
}

namespace Android.Views.Animations
{
    public interface IInterpolator : IJavaObject { }

    public class AccelerateInterpolator : Java.Lang.Object, IInterpolator { }
    public class DecelerateInterpolator : Java.Lang.Object, IInterpolator { }

    public class Animation : Java.Lang.Object
    {
        public IInterpolator Interpolator { get; set; }
        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public bool FillAfter { get; set; }
    }

    public class AlphaAnimation : Animation
    {
        public AlphaAnimation(float fromAlpha, float toAlpha) { FromAlpha = fromAlpha; ToAlpha = toAlpha; }
        public float FromAlpha { get; }
        public float ToAlpha { get; }
    }

    public class AnimationSet : Animation
    {
        /// <summary>
        /// shareInterpolator is ignored here.
        /// </summary>
        public AnimationSet(bool shareInterpolator) { }
        public IList<Animation> Animations { get; } = new List<Animation>();
        public void AddAnimation(Animation a) { Animations.Add(a); }
    }
}
