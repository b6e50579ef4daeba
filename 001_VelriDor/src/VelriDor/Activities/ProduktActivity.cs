/*
 * Shows the detail screen for the product held in RensanixSingleton.Instance.SelectedProdukt.
 * OnCreate caches the two web views and sets up the button bar once. Each OnResume resets the
 * action bar, refreshes the button bar and builds a new picture pager, which OnPause cleans up. It
 * then calls RefreshWebViewContent, which may reload the product, sets the child icon and
 * favourite star, and fills the heading and detail web views through JavaScript calls. After a
 * short pause it fades the views in. The shop, document and film buttons are shown only when the
 * product has that data.
 */
using System;
using System.Threading.Tasks;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Jk.Helpers;
using JetBrains.Annotations;
using SOLLAZO;
using RENSANIX.Core;
using Android.Telephony;
using RENSANIX.Core.Model;
using MimeNia;
using Plugin.Settings;
using Jk;

namespace VelriDor.Activities
{
    [Activity(
        Label = "RENSANIX",
        ScreenOrientation = ScreenOrientation.Portrait, 
        LaunchMode = LaunchMode.SingleTask)]

    public class ProduktActivity : RootActivity
    {
        /// <summary>
        /// Heading web view, cached in OnCreate and filled by Layout2 in RefreshWebViewContent.
        /// </summary>
        private RensanixWebView _webViewProduktUeberschrift;
        /// <summary>
        /// Detail web view, filled by Layout1 in RefreshWebViewContent.
        /// </summary>
        private RensanixWebView _webViewLayout1;
        /// <summary>
        /// Backing field for BActionBar; it stays null until OnResume first reads the property.
        /// </summary>
        private RensanixActionBar _rensanixActionbar;
        /// <summary>
        /// Created lazily on first access, because the action bar needs the activity as its
        /// context; this screen is in mode 2.
        /// </summary>
        private RensanixActionBar BActionBar
        {
            get
            {
                if (_rensanixActionbar == null)
                {
                    _rensanixActionbar = new RensanixActionBar(this, 2);
                }
                return _rensanixActionbar;
            }
        }
        /// <summary>
        /// A new instance is made on every resume. It is assigned only after the awaited button-bar
        /// refresh, so a pause before the first assignment finds null, which the null-conditional
        /// call in OnPause allows.
        /// </summary>
        private ViewPagerControl _viewPagerControl;
        /// <summary>
        /// Created once here; OnResume depends on it being set.
        /// </summary>
        private ProductButtonLeiste _produktBtnLeiste;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.FarbeAuswaehlen);
            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);
            this._webViewProduktUeberschrift = (RensanixWebView)FindViewById(Resource.Id.web_view_produkt_ueberschrift); 
            this._webViewLayout1 = (RensanixWebView)FindViewById(Resource.Id.web_view_layout_1);

            _produktBtnLeiste = new ProductButtonLeiste();
            _produktBtnLeiste.SetupButtonLeiste(this);
        }

        /// <summary>
        /// Rebuilds the picture pager on every resume because OnPause cleans it up; the pager gets
        /// a one-element list holding only the selected product. The button bar is refreshed too,
        /// since this SingleTask screen is resumed for another product or after the favourites changed.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            BActionBar.ResetActionBarSelectState();
            await _produktBtnLeiste.RefreshButtonVisibility(this);
            // The inflater comes from the application context, not from this activity.
            var inflater = Android.App.Application.Context.GetSystemService("layout_inflater") as LayoutInflater;
            _viewPagerControl = new ViewPagerControl(this, inflater);
            _viewPagerControl.Setup();

            var selectedProducts = new System.Collections.Generic.List<RensanixProdukt>();
            selectedProducts.Add(RensanixSingleton.Instance.SelectedProdukt);
            await _viewPagerControl.LoadImages(selectedProducts);

            // RefreshWebViewContent is async void, so OnResume returns without waiting for the web
            // views or the button lookups.
            RefreshWebViewContent();
        }

        protected override void OnPause()
        {
            _viewPagerControl?.CleanUp();
            base.OnPause();
        }

        private async void RefreshWebViewContent()
        {
            // With no selection nothing is updated, and the views keep whatever they last showed.
            if (RensanixSingleton.Instance.SelectedProdukt == null )
                { return;}

            // Only a null shop link triggers the reload by id; an empty string does not, and it is
            // handled later by the IsNullOrEmpty check on the shop button.
            if ( RensanixSingleton.Instance.SelectedProdukt.OnlineShopLink == null)
            {
                int fallbackprodid = RensanixSingleton.Instance.SelectedProdukt.Id;
                var fallbackprodukt = RensanixSingleton.Instance.SelectedProdukt;
                // The selection is cleared before the await, so other code sees null while the
                // reload runs; if the lookup finds nothing, the product selected before stays.
                RensanixSingleton.Instance.SelectedProdukt = null;
                RensanixSingleton.Instance.SelectedProdukt = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProduktByIDAsync(fallbackprodid) ?? fallbackprodukt;
            }


            var imageViewFuerKinder = (ImageView)FindViewById(Resource.Id.imageViewFuerKinder);
            // The comparison is exact and case-sensitive, so any value other than "Ja", including
            // null, hides the icon.
            if (RensanixSingleton.Instance.SelectedProdukt.PictureChilds == "Ja"){
                imageViewFuerKinder.Visibility = ViewStates.Visible;
            }
            else{
                imageViewFuerKinder.Visibility = ViewStates.Gone;
            }

            var scrollview = (ScrollView)FindViewById(Resource.Id.produktscroll);
            // Jumps to the top so a product opened on this reused screen does not keep the old
            // scroll position.
            scrollview.ScrollTo(x: 0, y: 0);
            var buttonFavorit = (ImageButton)FindViewById(Resource.Id.favorit_star);
            // The star image follows FavoritMarkiert; the favourite selected drawable is used when
            // it is true.
            if (RensanixSingleton.Instance.SelectedProdukt.FavoritMarkiert)
            {
                buttonFavorit.SetImageResource(Resource.Drawable.favoriten_auswahl);
            }
            else
            {
                buttonFavorit.SetImageResource(Resource.Drawable.favoriten_star);
            }
            var buttonShop = (ImageButton)FindViewById(Resource.Id.shoplink);
            var buttonDokument = (ImageButton)FindViewById(Resource.Id.dokumentlink);
            var buttonFilm = (ImageButton)FindViewById(Resource.Id.filmlink);
            var imageViewTrennlinie = (ImageView)FindViewById(Resource.Id.produkt_trennlinie_oben);

            // Hiding through Alpha happens only above API level 10, since View.Alpha does not
            // exist before level 11.
            if ((int)Android.OS.Build.VERSION.SdkInt > 10)
            {
                _webViewProduktUeberschrift.Alpha = 0;
                _webViewProduktUeberschrift.Invalidate();
                _webViewLayout1.Alpha = 0;
                _webViewLayout1.Invalidate();
                imageViewTrennlinie.Alpha = 0;
                imageViewTrennlinie.Invalidate();

                buttonFavorit.Alpha = 0;
                buttonShop.Alpha = 0;
                buttonDokument.Alpha = 0;
                buttonFilm.Alpha = 0;

                imageViewFuerKinder.Alpha = 0;
            }

            // The article text and description are escaped for the JavaScript string literals.
            var htmlUebergabeUeberschrift = "javascript:Layout2(\"" + RensanixSettings.FontSizeAndroid.ToString() + "\",\"" + JKEncoderManager.Encoder.EncodeJavaScriptString(RensanixSingleton.Instance.SelectedProdukt.TextArtNr) + "\",\"" + JKEncoderManager.Encoder.EncodeJavaScriptString(RensanixSingleton.Instance.SelectedProdukt.ProductDescriptionFormatted) + "\")";



            // The heading call passes the font size, the escaped article text and the escaped
            // description, in that order.
            _webViewProduktUeberschrift.JKWebViewInit(this, "produktueberschrift.html", htmlUebergabeUeberschrift, false);

            // The product builds the Layout1 argument itself from the font size, false, 80 and the
            // active category. It becomes the third argument after the email salutation and the
            // gift text constant.
            var htmlUebergabeArgument = RensanixSingleton.Instance.SelectedProdukt.HtmlJavaScriptLayout1ArgumentAsString(RensanixSettings.FontSizeAndroid, false, 80,RensanixSingleton.Instance.AktiveKategorie);
            var htmlUebergabeDetails = "javascript:Layout1(\"" + RensanixSettings.RensanixEMailAnrede + "\",\"" + RensanixConstants.EMailMitbringselText + "\",\"" + htmlUebergabeArgument + "\")";
            _webViewLayout1.JKWebViewInit(this, "produktdetails.html", htmlUebergabeDetails, false);
            // Waits 250 ms after both web views start loading before anything is faded back in.
            await Task.Delay(TimeSpan.FromMilliseconds(250));

            // The fade goes from 0 to 1 over 500 ms with an accelerating curve, and one set is
            // shared by the two web views and the divider line.
            var animation1 = new AlphaAnimation(0.0f, 1.0f)
            {
                Interpolator = new AccelerateInterpolator(),
                Duration = 500
            };
            var animation = new AnimationSet(false)
            {
            };
            animation.AddAnimation(animation1);

            _webViewProduktUeberschrift.Animation = animation;
            _webViewProduktUeberschrift.Alpha = 1;
            _webViewProduktUeberschrift.Invalidate();
            _webViewLayout1.Animation = animation;
            _webViewLayout1.Alpha = 1;
            _webViewLayout1.Invalidate();
            imageViewTrennlinie.Animation = animation;
            imageViewTrennlinie.Alpha = 1;
            imageViewTrennlinie.Invalidate();

            // The buttons and child icon return to full opacity at once, without the fade.
            buttonFavorit.Alpha = 1;
            buttonShop.Alpha = 1;
            buttonDokument.Alpha = 1;
            buttonFilm.Alpha = 1;

            imageViewFuerKinder.Alpha = 1;

            // The shop button is shown only when the link is neither null nor empty.
            if (string.IsNullOrEmpty(RensanixSingleton.Instance.SelectedProdukt.OnlineShopLink))
            {
                buttonShop.Visibility = ViewStates.Gone;
            }
            else
            {
                buttonShop.Visibility = ViewStates.Visible;
            }

            // The document button stays visible only if the "PDF" lookup for this product returns
            // a non-empty list; a null result counts as none.
            var pdfs = await RensanixSingleton.Instance.GetItemListOfType(new System.Collections.Generic.List<RensanixProdukt>() { RensanixSingleton.Instance.SelectedProdukt }, "PDF");

            if (pdfs == null || pdfs.Count == 0)
            {
                buttonDokument.Visibility = ViewStates.Gone;
            }
            else
            {
                buttonDokument.Visibility = ViewStates.Visible;
            }
            // The "FILMLINK" lookup runs after the PDF lookup finishes and decides the film button
            // the same way.
            var filme = await RensanixSingleton.Instance.GetItemListOfType(new System.Collections.Generic.List<RensanixProdukt>() { RensanixSingleton.Instance.SelectedProdukt }, "FILMLINK");

            if (filme == null || filme.Count == 0)
            {
                buttonFilm.Visibility = ViewStates.Gone;
            }
            else
            {
                buttonFilm.Visibility = ViewStates.Visible;
            }

        }
    }
}
