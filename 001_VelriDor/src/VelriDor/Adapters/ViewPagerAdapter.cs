/*
 * Pages through a list of drawables, one page per image, each inflated from ImagePreviewItem;
 * tapping any image raises ImageClicked. Every image view that is created is tracked, so
 * ManualDispose can detach the tap handler and dispose both the views and the drawables. After
 * that the adapter is empty.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;

namespace VelriDor.Adapters
{
    public class ViewPagerAdapter : PagerAdapter
    {
        private Context _context;
        public Action ImageClicked { get; set; }

        /// <summary>
        /// Alle Bilddaten werden hier abgelegt.
        /// </summary>
        private List<Drawable> _images = new List<Drawable>();
        private List<ImageView> _disposeThoseClicks = new List<ImageView>();

        public ViewPagerAdapter(Context context, List<Drawable> drawables)
        {
            _context = context;
            _images.Clear();
            // A null or empty list leaves Count at 0. Otherwise the drawable references are copied
            // into the adapter's own list.
            if (drawables != null && drawables.Count > 0)
            {
                _images.AddRange(drawables);
            }
        }

        /// <summary>
        /// After this call Count is 0 and the pager is told to update. The disposed drawables are
        /// the same objects that were passed to the constructor.
        /// </summary>
        public void ManualDispose()
        {
            if (_disposeThoseClicks.Count > 0)
            {
                for (int i = 0; i < _disposeThoseClicks.Count; i++)
                {
                    ImageView imageView = _disposeThoseClicks[i];
                    imageView.Click -= ImageViewClick;
                    imageView.SetImageDrawable(null);
                    imageView.Dispose();
                }
            }
            _disposeThoseClicks.Clear();

            if (_images.Count > 0)
            {
                for (int i = 0; i < _images.Count; i++)
                {
                    _images[i].Dispose();
                }
            }
            _images?.Clear();
            NotifyDataSetChanged();
        }

        public override int Count => _images.Count;

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            // The cast requires the root of ImagePreviewItem to be a LinearLayout, because
            // InstantiateItem returns that inflated view.
            return view == (LinearLayout)@object;
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            View view = LayoutInflater.From(_context).Inflate(Resource.Layout.ImagePreviewItem, container, false);

            ImageView image = view.FindViewById<ImageView>(Resource.Id.imageView);
            // DestroyItem does not remove views from this list, so it grows each time a page is
            // recreated, until ManualDispose runs.
            _disposeThoseClicks.Add(image);
            image.Click += ImageViewClick;
            image.SetImageDrawable(_images[position]);
            container.AddView(view);
            return view;
        }

        private void ImageViewClick(object sender, EventArgs e)
        {
            ImageClicked?.Invoke();
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            // Only detaches the page from the container. The click handler and the drawable stay
            // in place until ManualDispose.
            container.RemoveView((LinearLayout)@object);
        }
    }

}
