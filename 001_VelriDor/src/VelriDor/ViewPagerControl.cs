/*
 * Runs the product image slider of a screen: a ViewPager with left and right arrow buttons, a row
 * of page dots, and a fullscreen view on tap. Setup sizes the pager and wires the arrows once,
 * LoadImages then fills it from the pictures of the given products, and CleanUp unhooks the events
 * and drops the images. LoadImages builds three parallel structures by pager position: the
 * drawables shown, a position-to-filename map for the fullscreen view, and a cache by image id
 * that is reused across calls. The current index is shared by the arrows, swipes, dots and tap
 * handling.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using RENSANIX.Core;
using RENSANIX.Core.Model;
using VelriDor.Activities;
using VelriDor.Adapters;
using MimeNia;

namespace VelriDor
{
  /// <summary>
  /// Needs an activity whose layout contains the viewpager, the imageSliderLayout, the two arrow
  /// views and the dot containers.
  /// </summary>
  public class ViewPagerControl
  {
    private Activity _activity;
    private LayoutInflater _layoutInflater;
    /// <summary>
    /// Maps pager positions to large-image filenames. The keys run from 0 without gaps in step with
    /// _drawables, so the position of a tap can look up its file.
    /// </summary>
    private Dictionary<int, string> _filenames = new Dictionary<int, string>();
    private int _viewPagerImageCount;
    /// <summary>
    /// Kept in step with the pager by the arrows and by PageSelected, so the arrow buttons continue
    /// from a position reached by swiping.
    /// </summary>
    private int _viewPagerCurrentIndex;
    private List<Drawable> _drawables = new List<Drawable>();
    /// <summary>
    /// Image id to drawable. It survives across LoadImages calls until CleanUp, so reloading the
    /// same products does not load their images again.
    /// </summary>
    private Dictionary<int, Drawable> _cache = new Dictionary<int, Drawable>();
    private ViewPagerAdapter _viewPagerAdapter;

    public ViewPagerControl(Activity activity, LayoutInflater layoutInflater)
    {
      _activity = activity;
      _layoutInflater = layoutInflater;
    }

    /// <summary>
    /// Returns 0 while the slider area is Gone, which LoadImages sets when there are no images;
    /// otherwise it returns the height set in Setup.
    /// </summary>
    public int ViewPagerHeight
    {
      get
      {
        var imageSliderLayout = _activity.FindViewById(Resource.Id.imageSliderLayout) as RelativeLayout;
        var imageSlider = _activity.FindViewById(Resource.Id.viewpager) as Android.Support.V4.View.ViewPager;

        if (imageSliderLayout.Visibility == ViewStates.Gone)
          return 0;

        return imageSlider.LayoutParameters.Height;
      }
    }

    public void Setup()
    {
      var metrics = new Android.Util.DisplayMetrics();
      _activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
      var deviceHeight = metrics.HeightPixels;
      var deviceWidth = metrics.WidthPixels;

      var imageSlider = _activity.FindViewById(Resource.Id.viewpager) as Android.Support.V4.View.ViewPager;
      // The pager is 60% of the screen width, or the full width in the compression area, capped at
      // half the screen height. For a 1080x1920 screen this gives 648, or 960 in the compression
      // area; in landscape at 1920x1080 it gives 540.
      var targetWidthHeight = (int)(deviceWidth * 0.6);

      if (RensanixSingleton.Instance.BereichMedizinischeKompression)
        targetWidthHeight = deviceWidth;

      // Höhe des Bilderbereichs auf mex. 50% der Displayhöhe beschränken
      if (targetWidthHeight > deviceHeight * 0.5)
        targetWidthHeight = (int)(deviceHeight * 0.5);

      imageSlider.LayoutParameters.Height = targetWidthHeight;

      var viewPagerAdapter = new ViewPagerAdapter(_activity, null);
      imageSlider.Adapter = viewPagerAdapter;

      imageSlider.PageSelected += ViewPagerPageSelected;

      var leftArrow = _activity.FindViewById(Resource.Id.bird_left) as ImageView;
      leftArrow.Click += LeftClick;

      var rightArrow = _activity.FindViewById(Resource.Id.cat_right) as ImageView;
      rightArrow.Click += RightClick;
    }

    /// <summary>
    /// Wraps around at the ends. With 3 images, index 2 moves to 3, which is greater than 2, so it
    /// becomes 0; on the left, index 0 goes to -1 and becomes 2.
    /// </summary>
    private void RightClick(object sender, EventArgs e)
    {
      var imageSlider = _activity.FindViewById(Resource.Id.viewpager) as Android.Support.V4.View.ViewPager;
      _viewPagerCurrentIndex++;
      if (_viewPagerCurrentIndex > _viewPagerImageCount - 1)
      {
        _viewPagerCurrentIndex = 0;
      }
      imageSlider.SetCurrentItem(_viewPagerCurrentIndex, true);
    }

    private void LeftClick(object sender, EventArgs e)
    {
      var imageSlider = _activity.FindViewById(Resource.Id.viewpager) as Android.Support.V4.View.ViewPager;

      _viewPagerCurrentIndex--;
      if (_viewPagerCurrentIndex < 0)
      {
        _viewPagerCurrentIndex = _viewPagerImageCount - 1;
      }
      imageSlider.SetCurrentItem(_viewPagerCurrentIndex, true);
    }

    /// <summary>
    /// Undoes the event hooks from Setup and LoadImages and frees the images. PageSelected is
    /// unhooked only when LoadImages has created an adapter.
    /// </summary>
    public void CleanUp()
    {
      var leftArrow = _activity.FindViewById(Resource.Id.bird_left) as ImageView;
      leftArrow.Click -= LeftClick;
      var rightArrow = _activity.FindViewById(Resource.Id.cat_right) as ImageView;
      rightArrow.Click -= RightClick;

      _cache.Clear();
      _drawables?.Clear();

      if (_viewPagerAdapter != null)
      {
        _viewPagerAdapter.ImageClicked -= ViewPagerAdapterImageClicked;
        var viewPager = _activity.FindViewById<Android.Support.V4.View.ViewPager>(Resource.Id.viewpager);
        if(viewPager!=null)
          viewPager.PageSelected -= ViewPagerPageSelected;
        _viewPagerAdapter?.ManualDispose();
      }
    }

    /// <summary>
    /// Lädt die Bilder der übergebenen Produkte in die Bildansicht
    /// </summary>
    /// <param name="products">Selektierte Produkte, bei null oder leer wird kein Bild geladen</param>
    /// <returns></returns>
    public async Task LoadImages(List<RensanixProdukt> products)
    {
      _drawables.Clear();
      var viewPager = (Android.Support.V4.View.ViewPager)_activity.FindViewById(Resource.Id.viewpager);
      // The pager stays transparent while images load and is faded in at the end.
      viewPager.Alpha = 0;

      int dictIndex = 0;
      _filenames.Clear();

      // Filenames are deduplicated across all products, so a picture shared by several products
      // appears only once.
      var noDuplicates = new HashSet<string>();

      //
      // Loading Bilder aus dem Datenbank 
      //
      if (products != null && products.Count > 0)
      {
        // vom Suchergebnis laden
        foreach (RensanixProdukt p in products)
        {
          // Bildindex für die Vorwärts / Rückwärts Buttons
          foreach (var image in await RensanixSingleton.Instance.RensanixRepo.GetRensanixProduktPictures(p))
          {
            if (!noDuplicates.Contains(image.LargeProduktBildJpg))
            {
              noDuplicates.Add(image.LargeProduktBildJpg);
              // Images are looked up in the cache by id, even though duplicates were detected by
              // filename.
              if (_cache.ContainsKey(image.Id))
              {
                _drawables.Add(_cache[image.Id]);
              }
              else
              {
                var drawable = await RensanixSingletonAndroid.Instance.LoadProductImageLarge(_activity, image);
                // An image that fails to load gets no position. Because dictIndex is not advanced,
                // the filename map stays aligned with _drawables.
                if (drawable == null)
                  continue;
                _cache[image.Id] = drawable;
                _drawables.Add(drawable);
              }

              _filenames[dictIndex] = image.LargeProduktBildJpg;
              dictIndex++;
            }
          }
        }
      }

      var imageSliderLayout = (RelativeLayout)_activity.FindViewById(Resource.Id.imageSliderLayout);

      // Punkt Count
      var linDots = (LinearLayout)_activity.FindViewById(Resource.Id.imageSliderLayout_dotsLayout);
      // Old dots are always removed; new ones are added only when there are at least two images.
      linDots.RemoveAllViews();

      // ImageCount für den ViewPager
      if (_drawables.Count == 0)
      {
        // Bereich komplett deaktivieren
        imageSliderLayout.Visibility = ViewStates.Gone;
      }
      else if (_drawables.Count < 2)
      {
        // nur ein Bild - kein scrollen möglich
        imageSliderLayout.Visibility = ViewStates.Visible;

        var leftArrow = _activity.FindViewById(Resource.Id.bird_left) as ImageView;
        leftArrow.Visibility = ViewStates.Gone;

        var rightArrow = _activity.FindViewById(Resource.Id.cat_right) as ImageView;
        rightArrow.Visibility = ViewStates.Gone;

        var dotsLayout = _activity.FindViewById(Resource.Id.imageSliderLayout_dotsContainer) as RelativeLayout;
        dotsLayout.Visibility = ViewStates.Gone;
      }
      else
      {
        // mehrere Bilder
        imageSliderLayout.Visibility = ViewStates.Visible;

        var leftArrow = _activity.FindViewById(Resource.Id.bird_left) as ImageView;
        leftArrow.Visibility = ViewStates.Visible;

        var rightArrow = _activity.FindViewById(Resource.Id.cat_right) as ImageView;
        rightArrow.Visibility = ViewStates.Visible;

        var dotsLayout = _activity.FindViewById(Resource.Id.imageSliderLayout_dotsContainer) as RelativeLayout;
        dotsLayout.Visibility = ViewStates.Visible;

        //
        // die Punkte unter den Bildern
        //
        for (int i = 0; i < _drawables.Count; i++)
        {
          View dotLayout = _layoutInflater.Inflate(Resource.Layout.bortdot, null);
          linDots.AddView(dotLayout);
        }
      }

      _viewPagerImageCount = _drawables.Count;
      // Marks the first dot before the index is reset to the first page. With fewer than two
      // images no dots exist, so nothing is marked.
      ViewPagerUpdateDots(0);
      _viewPagerCurrentIndex = 0;

      // The old adapter is detached from the pager before it is disposed, and its tap handler is
      // removed so it can no longer open the fullscreen view.
      if (_viewPagerAdapter != null)
      {
        if (viewPager?.Adapter != null)
          // Reentrance: Wichtig hier den Adapter auf null zu setzen um diesen nichtgleichzetig neu zu setzen.
          viewPager.Adapter = null;

        _viewPagerAdapter.ImageClicked -= ViewPagerAdapterImageClicked;
        _viewPagerAdapter.Dispose();
        _viewPagerAdapter = null;
      }

      // neuen Adapter laden
      _viewPagerAdapter = new ViewPagerAdapter(_activity, _drawables);
      // The new adapter is given the same _drawables list, so the pager's page count matches
      // _viewPagerImageCount.
      _viewPagerAdapter.ImageClicked += ViewPagerAdapterImageClicked;
      viewPager.Adapter = _viewPagerAdapter;

      // einblenden
      AlphaAnimation alpha = new AlphaAnimation(0.0f, 1.0f);
      alpha.Interpolator = new AccelerateInterpolator();
      alpha.Duration = 1000;
      AnimationSet set = new AnimationSet(false);
      set.AddAnimation(alpha);
      viewPager.Animation = set;
      // Alpha goes back to 1, and the set animation fades the pager in from 0 over 1000 ms with an
      // accelerating curve.
      viewPager.Alpha = 1;
    }

    /// <summary>
    /// Opens FullscreenImageActivity with the filename of the current page as the "imagefilename"
    /// extra; when no file is mapped to that page, a tap does nothing.
    /// </summary>
    private void ViewPagerAdapterImageClicked()
    {
      if (!_filenames.TryGetValue(_viewPagerCurrentIndex, out var filename))
        return;

      var intentFullscreenImage = new Intent(_activity, typeof(FullscreenImageActivity));
      intentFullscreenImage.PutExtra("imagefilename", filename);
      _activity.StartActivity(intentFullscreenImage);
    }

    private void ViewPagerUpdateDots(int index)
    {
      var dotsLayout = (LinearLayout)_activity.FindViewById(Resource.Id.imageSliderLayout_dotsLayout);
      // Does nothing unless the dots LinearLayout itself is visible. Each child is expected to be
      // an inflated bortdot layout containing a dot image.
      if (dotsLayout.Visibility != ViewStates.Visible)
        return;

      for (int i = 0; i < dotsLayout.ChildCount; i++)
      {
        // ImageDot
        var imgDot = (ImageView)((LinearLayout)dotsLayout.GetChildAt(i)).FindViewById(Resource.Id.dot);
        if (i == index)
        {
          imgDot.SetImageResource(Resource.Raw.dotactive);
        }
        else
        {
          imgDot.SetImageResource(Resource.Raw.dotnoactive);
        }
      }
    }

    /// <summary>
    /// Fires for swipes and for the arrow buttons' SetCurrentItem calls alike, so the index and the
    /// active dot always follow the page shown.
    /// </summary>
    private void ViewPagerPageSelected(object sender, Android.Support.V4.View.ViewPager.PageSelectedEventArgs e)
    {
      _viewPagerCurrentIndex = e.Position;
      ViewPagerUpdateDots(e.Position);
    }
  }
}
