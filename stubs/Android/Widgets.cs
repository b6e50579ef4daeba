// Stand-in for Mono.Android's Android.Widget: widgets keep text, images, checked state and adapters in memory.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.StandIn;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        internal event EventHandler Changed;
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual int GetItemViewType(int position) => 0;
        public virtual int ViewTypeCount => 1;
        public void NotifyDataSetChanged() { Changed?.Invoke(this, EventArgs.Empty); }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        public abstract T this[int position] { get; }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context) { }
        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        IListAdapter adapter;
        int itemCount;

        /// <summary>
        /// As on Android, the list keeps the count it was last told of (a new adapter,
        /// NotifyDataSetChanged); the layout pass that setting the adapter or SetSelection requests
        /// runs later on the UI queue and throws when the adapter's count has changed unnoticed.
        /// </summary>
        public IListAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old) old.Changed -= OnChanged;
                adapter = value;
                if (adapter is BaseAdapter b) b.Changed += OnChanged;
                itemCount = adapter?.Count ?? 0;
                Post(Layout);
            }
        }
        public int SelectedItemPosition { get; private set; }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public void SetSelection(int position) { SelectedItemPosition = position; Post(Layout); }

        /// <summary>
        /// Only the count is refreshed here; on Android the list's data observer also requests a
        /// new layout on this notice, which this stub does not post.
        /// </summary>
        void OnChanged(object sender, EventArgs e) { itemCount = adapter.Count; }

        void Layout()
        {
            // Android's list throws IllegalStateException from its layout pass on this mismatch;
            // this stub throws InvalidOperationException instead.
            if (adapter != null && itemCount != 0 && itemCount != adapter.Count)
                throw new InvalidOperationException("The content of the adapter has changed but ListView did not receive a notification.");
        }

        /// <summary>What tapping row <paramref name="position"/> does.</summary>
        public bool PerformItemClick(View view, int position, long id)
        {
            var h = ItemClick;
            if (h == null) return false;
            h(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }
    }

    public class TextView : View
    {
        string text = "";
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        /// <summary>Setting the text raises TextChanged, as Android does.</summary>
        public string Text
        {
            get => text;
            set
            {
                var old = text;
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, old.Length, text.Length));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
            }
        }
        public string Hint { get; set; }
        public Typeface Typeface { get; set; }
        public Color? TextColor { get; private set; }
        public float TextSize { get; set; } = 14;
        public int MaxLines { get; private set; } = int.MaxValue;
        public GravityFlags Gravity { get; set; }

        /// <summary>
        /// The style argument is ignored in this stub; Android applies it, picking the matching
        /// style of the typeface or faking bold and italic when the face lacks it.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; }
        public void SetTextColor(Color color) { TextColor = color; }
        /// <summary>
        /// The unit is ignored in this stub, so TextSize holds the number as passed; Android
        /// converts it by the unit (sp, dp, px) and reports TextSize in pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) { TextSize = size; }
        public void SetMaxLines(int maxLines) { MaxLines = maxLines; }
        /// <summary>
        /// Passing false changes nothing in this stub; Android then lifts the line limit again.
        /// </summary>
        public void SetSingleLine(bool singleLine) { if (singleLine) MaxLines = 1; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CompoundButton : Button
    {
        bool isChecked;
        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => isChecked;
            set { if (isChecked == value) return; isChecked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); }
        }

        public void Toggle() { Checked = !Checked; }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Drawable Drawable { get; private set; }
        /// <summary>What the view shows, for the screen print: a drawable name, a file, "bitmap WxH", or what a plugin loaded.</summary>
        public string ImageName { get; internal set; }
        /// <summary>Data an image library "loaded" into the view (e.g. SVG text), no rendering.</summary>
        public string LoadedData { get; internal set; }

        public void SetImageDrawable(Drawable drawable) { Drawable = drawable; LoadedData = null; ImageName = drawable?.Name; }
        public void SetImageBitmap(Bitmap bitmap) { LoadedData = null; Drawable = bitmap == null ? null : new BitmapDrawable(bitmap); ImageName = Drawable?.Name; }
        public void SetImageResource(int resId)
        {
            var name = Device.Current.ResourceName(resId);
            LoadedData = null;
            Drawable = new BitmapDrawable(() => Device.Current.DecodeResourceFile(resId)) { Name = name };
            ImageName = name;
        }

        /// <summary>Without a layout height the image fills the width and keeps its aspect ratio.</summary>
        public override int Height
        {
            get
            {
                // Android reports only the height the layout gave; this stub, when the base height
                // is zero or less, derives one from a bitmap's aspect ratio: width 300 with a
                // 200×100 bitmap gives 300 × 100 / 200 = 150, and any other drawable gives 0.
                var h = base.Height;
                if (h > 0) return h;
                var b = (Drawable as BitmapDrawable)?.Bitmap;
                return b == null || b.Width == 0 ? 0 : (int)Math.Round((double)Width * b.Height / b.Width);
            }
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Orientation Orientation { get; set; }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
        }
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
        }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        Toast(string text, ToastLength duration) { Text = text; Duration = duration; }
        public string Text { get; }
        public ToastLength Duration { get; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);
        public void Show() { Device.Current?.AddToast(Text); }
    }

    public class MediaController : FrameLayout
    {
        public MediaController(Context context) : base(context) { }
        /// <summary>
        /// Empty in this stub; Android uses the view to place the controller's window on screen.
        /// </summary>
        public void SetAnchorView(View view) { }
    }

    public class VideoView : View
    {
        public VideoView(Context context) : base(context) { }
        public VideoView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Android.Net.Uri VideoUri { get; private set; }
        public bool IsPlaying { get; private set; }
        /// <summary>
        /// The controller is ignored in this stub; Android attaches it to the video so that it
        /// shows playback controls.
        /// </summary>
        public void SetMediaController(MediaController controller) { }
        public void SetVideoURI(Android.Net.Uri uri) { VideoUri = uri; }
        public void SetVideoPath(string path) { VideoUri = Android.Net.Uri.Parse(path); }
        /// <summary>Playing a film is handed on to the host: one "HANDED ON: video &lt;uri&gt;" line.</summary>
        public void Start() { IsPlaying = true; Device.Current?.HandOn("video " + VideoUri); }
        public void StopPlayback() { IsPlaying = false; }
    }
}
