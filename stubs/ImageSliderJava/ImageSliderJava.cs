// Stand-in for the Java side of the image-slider library (package com.zallefen.imageslider), which the binding
// in 003_ZalleFenImageSliderLib/src calls over JNI and which is not in this repository: only the classes and
// members the binding calls, plus the slide click the device performs. Compiled into the binding's assembly (as
// a binding carries its jar); the JNI stand-in (stubs/Android/Jni/Jvm.cs) finds "com/zallefen/imageslider/x/Y$Z"
// as the C# type com.zallefen.imageslider.x.Y+Z and its methods by name.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.StandIn;
using Android.Views;

namespace com.zallefen.imageslider.models
{
    /// <summary>One slide: its picture's URL and title.</summary>
    internal sealed class SlideModel
    {
        readonly string imageUrl, title;
        public SlideModel(string imageUrl, string title) { this.imageUrl = imageUrl; this.title = title; }
        public string getImageUrl() => imageUrl;
        public string getTitle() => title;
    }
}

namespace com.zallefen.imageslider.adapters
{
    /// <summary>Pager adapter over the slides; their pictures get corners of the given radius.</summary>
    internal sealed class ViewPagerAdapter
    {
        internal readonly Context context;
        internal readonly List<object> imageList;
        internal readonly int radius;
        object itemClickListener;

        public ViewPagerAdapter(Context context, List<object> imageList, int radius)
        {
            this.context = context;
            this.imageList = new List<object>(imageList ?? throw new NullReferenceException("imageList"));
            this.radius = radius;
        }

        public int getCount() => imageList.Count;
        public bool isViewFromObject(View view, object obj) => view == obj;
        public void setItemClickListener(object itemClickListener) => this.itemClickListener = itemClickListener;

        /// <summary>What the slide's view does when it is clicked: tells the ItemClickListener its position.
        /// Called by the device (Jvm.Call(adapter, "onSlideClick.(I)V", n)) when a user taps slide n.</summary>
        public void onSlideClick(int position)
        {
            if (position < 0 || position >= imageList.Count) throw new ArgumentOutOfRangeException(nameof(position));
            if (itemClickListener != null) Jvm.Call(itemClickListener, "onItemSelected.(I)V", position);
        }
    }
}

namespace com.zallefen.imageslider.transformation
{
    /// <summary>Picasso transformation: the picture inside margin with the chosen corners rounded by radius;
    /// what lies outside becomes transparent.</summary>
    internal sealed class RoundedTransformation
    {
        /// <summary>Which corners are rounded, as bits: 1 top-left, 2 top-right, 4 bottom-left, 8 bottom-right.</summary>
        public enum CornerType
        {
            TOP_LEFT = 1, TOP_RIGHT = 2, TOP = 3, BOTTOM_LEFT = 4, LEFT = 5, DIAGONAL_FROM_TOP_RIGHT = 6, OTHER_BOTTOM_RIGHT = 7,
            BOTTOM_RIGHT = 8, DIAGONAL_FROM_TOP_LEFT = 9, RIGHT = 10, OTHER_BOTTOM_LEFT = 11, BOTTOM = 12, OTHER_TOP_RIGHT = 13,
            OTHER_TOP_LEFT = 14, ALL = 15,
        }

        readonly int radius, margin;
        readonly CornerType cornerType;

        public RoundedTransformation(int radius, int margin) : this(radius, margin, CornerType.ALL) { }

        public RoundedTransformation(int radius, int margin, CornerType? cornerType)
        {
            this.radius = radius;
            this.margin = margin;
            this.cornerType = cornerType ?? throw new NullReferenceException("cornerType");
        }

        public string key() => $"RoundedTransformation(radius={radius}, margin={margin}, cornerType={cornerType})";

        public Bitmap transform(Bitmap source)
        {
            int w = source.Width, h = source.Height;
            var pixels = new int[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    pixels[y * w + x] = Inside(x + 0.5, y + 0.5, w, h) ? source.GetPixel(x, y) : 0;
            return new Bitmap(w, h, pixels);
        }

        bool Inside(double px, double py, int w, int h)
        {
            double left = margin, top = margin, right = w - margin, bottom = h - margin;
            if (px < left || py < top || px > right || py > bottom) return false;
            double r = Math.Min(radius, Math.Min(right - left, bottom - top) / 2);
            bool atLeft = px < left + r, atRight = px > right - r, atTop = py < top + r, atBottom = py > bottom - r;
            if (!(atLeft || atRight) || !(atTop || atBottom)) return true;
            int corner = atTop ? (atLeft ? 1 : 2) : (atLeft ? 4 : 8);
            if (((int)cornerType & corner) == 0) return true;
            double dx = px - (atLeft ? left + r : right - r), dy = py - (atTop ? top + r : bottom - r);
            return dx * dx + dy * dy <= r * r;
        }
    }
}
