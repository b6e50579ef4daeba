/*
 * Shows one group of compression products for the category stored in RensanixSingleton, lets the
 * user pick one of three forms through three pictures, and rebuilds every form-dependent view when
 * the pick changes. OnCreate sets the layout once, registers the activity in the shared active
 * list and builds the button bar. Each OnResume runs SetupUi, which loads the products
 * asynchronously, wraps them in a RensanixProduktMedKomp, publishes it to the singleton, styles
 * the views, wires click handlers once and then calls RefreshUi. RefreshUi hides the fading views
 * and reloads pager images, texts, form pictures, feature HTML, indications, form drawing, colours
 * and size chart before fading everything in; calls made during a run fold into one rerun through
 * _refreshUiRunning and _refreshUiNochmal. OnPause releases the image pager, and SetupUi makes a
 * new one on the next resume.
 */
#pragma warning disable 4014

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V4.View;
using Android.Support.V4;
using Android.Support.V4.App;
using Android.Graphics;
using Android.Util;
using FFImageLoading;
using FFImageLoading.Cache;
using FFImageLoading.Views;
using FFImageLoading.Work;
using FFImageLoading.Svg.Platform;

using MimeNia;
using MimeNia.Model;
using MimeNia.Services;

using RENSANIX.Core;
using RENSANIX.Core.Model;
using FontAwesomeXamarin;
using SOLLAZO;
using Android.Content;

namespace VelriDor.Activities
{
    /// <summary>
    /// Portrait only. With LaunchMode SingleInstance Android keeps at most one instance of this
    /// activity, in a task of its own, so coming back to the screen usually resumes the same
    /// object. Its fields, including the one-time wiring flags, then survive between resumes.
    /// </summary>
    [Activity(Label = "RENSANIX", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode=Android.Content.PM.LaunchMode.SingleInstance)]
    public class ProductMedizinischeKompressionActivity : RootActivity
    {
        private Android.Graphics.Typeface _typefaceNeotechStd;
        private Android.Graphics.Typeface _typefaceNeotechPro;
        private Android.Graphics.Typeface _typefaceUniversLight;
        private Android.Graphics.Typeface _typefaceUniversBold;

        /// <summary>
        /// The raw product list fetched for the current category; Produktmerkmale treats a null or
        /// empty list as nothing to show.
        /// </summary>
        private List<RensanixProdukt> _currentProducts;
        /// <summary>
        /// Wrapper over _currentProducts that holds the selected form (CurrentForm) and answers
        /// every per-form question: products, article numbers, position texts, description, colours
        /// and size chart. It is null until the first SetupUi has passed its await, which is why
        /// RefreshUi checks it.
        /// </summary>
        private RensanixProduktMedKomp _currentProduct;
        private ProductButtonLeiste _productButtonLeiste;
        private ViewPagerControl _viewPagerControl;

        /// <summary>
        /// Start value only; SetupUi overwrites it with the singleton's MedKompCategory before it
        /// is read, and it decides the colour of the category heading.
        /// </summary>
        private string _currentCategory = "EXTRA";

        private RensanixActionBar _rensanixActionbar;
        /// <summary>
        /// Created on first access and then reused, so every OnResume resets the selection state of
        /// one and the same action bar object.
        /// </summary>
        private RensanixActionBar BActionBar
        {
            get
            {
                if (_rensanixActionbar == null)
                {
                    _rensanixActionbar = new RensanixActionBar(this, RensanixActionBar.ActionBarPosition.MedizinischeKompression);
                }
                return _rensanixActionbar;
            }
        }

        /// <summary>
        /// Runs once per instance. The layout set here stays for the activity's life, which lets
        /// _fadeViews cache its view lookups and lets handlers wired later keep pointing at the
        /// right views.
        /// </summary>
        protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.ProductMedizinischeKompression);

            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);

            // The button bar is built once here; RefreshUi only asks it to update its button
            // visibility after each reload.
            _productButtonLeiste = new ProductButtonLeiste();
            _productButtonLeiste.SetupButtonLeiste(this);
        }

        /// <summary>
        /// True from the start of a RefreshUi run to its end, across all its awaits. It is the
        /// guard that keeps two refreshes from interleaving.
        /// </summary>
        private volatile bool _refreshUiRunning;
        /// <summary>
        /// Set by a RefreshUi call that arrives during a run. The running refresh clears it and
        /// starts one more run when it finishes, so several calls in the meantime collapse into a
        /// single rerun.
        /// </summary>
        private bool _refreshUiNochmal;
        /// <summary>
        /// Becomes true once the collapsible sections have been wired for a product. It stays false
        /// while the form has no first product, so the next SetupUi tries the wiring again.
        /// </summary>
        private bool _abschnitteVerbunden;
        /// <summary>
        /// Guards the three form-picture handlers so a resume does not add them a second time; with
        /// duplicate handlers each tap would refresh more than once.
        /// </summary>
        private bool _formBilderVerbunden;

        protected override void OnResume()
        {
            base.OnResume();
            // The UI is built here rather than in OnCreate, so each return to the screen reloads
            // products for the category that is current at that time.
            SetupUi();
            // SetupUi is async void and hands control back at its first await, so the action bar
            // is reset while products are still loading, not after the screen is filled.
            BActionBar.ResetActionBarSelectState();
        }

        protected override void OnPause()
        {
            // _viewPagerControl is set only once SetupUi has run, hence the null check. The
            // cleaned-up pager is not reused, because the next OnResume makes a new one.
            _viewPagerControl?.CleanUp();
            base.OnPause();
        }

        /// <summary>
        /// Builds the screen for the category current in the singleton. It first does synchronous
        /// work (hiding, pager, fonts), then awaits the product list, then does all styling and
        /// wiring and ends with a RefreshUi. Because it is async void, OnResume cannot wait for it,
        /// and exceptions after the await are not passed back to any caller.
        /// </summary>
        private async void SetupUi()
        {
            // Content is blanked before anything else, so nothing of the previous product shows
            // while the new list loads; RefreshUi later fades it back in.
            foreach(var view in _fadeViews)
            {
                view.Alpha = 0;
            }

            // A fresh pager is made on every resume, replacing the one OnPause cleaned up; it
            // receives the layout inflater to build its pages.
            var inflater = Application.Context.GetSystemService(Android.Content.Context.LayoutInflaterService) as LayoutInflater;
            _viewPagerControl = new ViewPagerControl(this, inflater);
            _viewPagerControl.Setup();

            // The four fonts are loaded from the app's assets on each call and kept in fields,
            // because the section setups read them later.
            _typefaceNeotechStd = Android.Graphics.Typeface.CreateFromAsset(Assets, "NeoTechStd-Regular.otf");
            _typefaceNeotechPro = Android.Graphics.Typeface.CreateFromAsset(Assets, "NeoTechPro-Medium.otf");
            _typefaceUniversLight = Android.Graphics.Typeface.CreateFromAsset(Assets, "UniversLTStd-LightCn.otf");
            _typefaceUniversBold = Android.Graphics.Typeface.CreateFromAsset(Assets, "UniversLTStd-BoldCn.otf");

            // The category is read from the singleton at this moment, so a category chosen
            // elsewhere before returning to the screen decides which products load.
            _currentProducts = await RensanixSingleton.Instance.RensanixRepo.GetProductsMedizinischeKompression(RensanixSingleton.Instance.MedKompCategory);
            // The new wrapper replaces the old one. The click handlers read the field rather than
            // a captured local, so after this line they act on the new product group.
            _currentProduct = new RensanixProduktMedKomp(_currentProducts);
            _currentCategory = RensanixSingleton.Instance.MedKompCategory;

            // Clearing SelectedProdukt and setting SelectedProduktMedKomp together leaves the
            // singleton with this group as the selection and no single product from another
            // screen.
            RensanixSingleton.Instance.SelectedProdukt = null;
            RensanixSingleton.Instance.SelectedProduktMedKomp = _currentProduct;

            // The header graphic is an embedded SVG read as text. Each occurrence of the fixed
            // six-character code in it is replaced by the product's HexColor before rendering, so
            // the header takes the product colour.
            var svgString = EmbeddedResourceLoader.LoadTextFromEmbeddedResource("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.RENSANIXAktiVen2.svg");
            svgString = svgString.Replace("78B83E", _currentProduct.HexColor);

            var imageViewMedizinischeKompression = FindViewById<ImageView>(Resource.Id.ImageViewMedizinischeKompression);
            // Rendered from the string itself, with caching. The target size comes from the large
            // font size: a FontSizeLarge of 20 gives (int)(20 * 6.1) = 122. The placeholder shown
            // while loading uses 200.
            ImageService.Instance.LoadString(svgString, DataEncodingType.RAW).WithCustomDataResolver(new FFImageLoading.Svg.Platform.SvgDataResolver((int)(MkUi.FontSizeLarge * 6.1),0,true)).WithCustomLoadingPlaceholderDataResolver(new FFImageLoading.Svg.Platform.SvgDataResolver(200,0,true)).WithCache(CacheType.All).Into(imageViewMedizinischeKompression);

            var textViewProduktKategorie = FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionProduktKategorie);
            textViewProduktKategorie.SetTypeface(_typefaceNeotechPro, TypefaceStyle.Normal);
            textViewProduktKategorie.SetTextSize(ComplexUnitType.Dip, MkUi.FontSizeLarge);
            // The colour comes from the category held by the screen, while the text comes from the
            // product's own Category, passed through the NeoTechPro glyph replacement.
            textViewProduktKategorie.SetTextColor(JKColor.JKFarbeRGB(RensanixSettings.ColorForCategory(_currentCategory)));
            textViewProduktKategorie.Text = RensanixSettings.GlyphReplacementNeoTechPro(_currentProduct.Category);

            var produktBezeichnung = FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionProduktBezeichnung);
            produktBezeichnung.SetTypeface(_typefaceUniversBold, TypefaceStyle.Normal);
            produktBezeichnung.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);

            var imgAt = (ImageView)FindViewById(Resource.Id.ImageViewMedKomAt);
            var imgAg = (ImageView)FindViewById(Resource.Id.ImageViewMedKomAg);
            var imgAd = (ImageView)FindViewById(Resource.Id.ImageViewMedKomAd);

            // Each form picture switches the current form, recolours the three pictures at once
            // and then reloads all content that depends on the form. The handlers are added once,
            // not on every resume.
            if (!_formBilderVerbunden)
            {
                _formBilderVerbunden = true;
                // Order matters: the form is set first, so AdAgAtImages recolours the pictures for
                // the new choice at once, and RefreshUi then reloads everything else for it.
                imgAt.Click += (sender, e) => {
                    _currentProduct.CurrentForm = MedKompFormType.AT;
                    AdAgAtImages();
                    RefreshUi();
                };

                imgAg.Click += (sender, e) => {
                    _currentProduct.CurrentForm = MedKompFormType.AG;
                    AdAgAtImages();
                    RefreshUi();
                };

                imgAd.Click += (sender, e) => {
                    _currentProduct.CurrentForm = MedKompFormType.AD;
                    AdAgAtImages();
                    RefreshUi();
                };
            }

            var textViewArtikelBezeichnung = FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionArtikelBezeichnung);
            textViewArtikelBezeichnung.SetTypeface(_typefaceUniversBold, TypefaceStyle.Normal);
            textViewArtikelBezeichnung.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);

            var textViewArtikelNr1 = FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionArtikelCode1);
            textViewArtikelNr1.SetTypeface(_typefaceUniversLight, TypefaceStyle.Normal);
            textViewArtikelNr1.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);
            // FirstOrDefault and LastOrDefault split the article numbers over two lines. With two
            // numbers each line gets one, with a single number both lines show the same, and with
            // none both receive null and stay empty.
            textViewArtikelNr1.Text = _currentProduct.ArtikelNummern(_currentProduct.CurrentForm).FirstOrDefault();

            var textViewArtikelNr2 = FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionArtikelCode2);
            textViewArtikelNr2.SetTypeface(_typefaceUniversLight, TypefaceStyle.Normal);
            textViewArtikelNr2.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);
            textViewArtikelNr2.Text = _currentProduct.ArtikelNummern(_currentProduct.CurrentForm).LastOrDefault();

            // POSNRX1-X2
            var textViewPosNrX1 = FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionPosNrX1);
            textViewPosNrX1.SetTypeface(_typefaceUniversLight, TypefaceStyle.Normal);
            textViewPosNrX1.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);
            textViewPosNrX1.Text = _currentProduct.TextPosNr1(_currentProduct.CurrentForm);
            // Tracks whether either position line has text, because the heading above them is
            // shown only then. Example: X1 empty and X2 filled gives X1 Gone, X2 Visible and
            // heading Visible.
            var posNrHasContent = false;
            if (String.IsNullOrEmpty(textViewPosNrX1.Text))
            {
                textViewPosNrX1.Visibility = ViewStates.Gone;
            }
            else
            {
                textViewPosNrX1.Visibility = ViewStates.Visible;
                posNrHasContent = true;
            }

            var textViewPosNrX2 = FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionPosNrX2);
            textViewPosNrX2.SetTypeface(_typefaceUniversLight, TypefaceStyle.Normal);
            textViewPosNrX2.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);
            textViewPosNrX2.Text = _currentProduct.TextPosNr2(_currentProduct.CurrentForm);
            if (String.IsNullOrEmpty(textViewPosNrX2.Text))
            {
                textViewPosNrX2.Visibility = ViewStates.Gone;
            }
            else
            {
                textViewPosNrX2.Visibility = ViewStates.Visible;
                posNrHasContent = true;
            }

            // Pos-Nr
            var textViewPosNr = FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionPosNr);
            textViewPosNr.SetTypeface(_typefaceUniversBold, TypefaceStyle.Normal);
            textViewPosNr.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);
            // Gone rather than Invisible, so an empty position block takes no space in the layout.
            if (posNrHasContent)
            {
                textViewPosNr.Visibility = ViewStates.Visible;
            }
            else
            {
                textViewPosNr.Visibility = ViewStates.Gone;
            }

            var textViewProduktBeschreibung = FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionArtikelBeschreibung);
            textViewProduktBeschreibung.SetTypeface(_typefaceNeotechStd, TypefaceStyle.Normal);
            textViewProduktBeschreibung.SetTextSize(ComplexUnitType.Dip, MkUi.FontSizeLarge);
            // The description colour follows the product's CategoryColor, unlike the heading,
            // which uses the category string.
            textViewProduktBeschreibung.SetTextColor(JKColor.JKFarbeRGB(_currentProduct.CategoryColor));
            textViewProduktBeschreibung.Text = RensanixSettings.GlyphReplacementNeoTechStd(_currentProduct.ProductDescriptionFormatted(_currentProduct.CurrentForm));

            // The sections' click handlers are added once; added on every resume, an even count
            // of toggles would leave a tapped section as it was.
            if (!_abschnitteVerbunden)
            {
                // Without a product for the form the setups return early, so they run again then.
                _abschnitteVerbunden = _currentProduct.FirstProduct != null;
                // Each setup styles its section heading, sets the chevron to the closed arrow and
                // adds the toggle handler. The size section setup also hides the section when the
                // current form has no chart file name.
                IndikationenSetup();
                FormSetup();
                SpitzeSetup();
                FarbenSetup();
                // Awaited so the size section's visibility is settled before RefreshUi starts its
                // own pass over it.
                await GroessenUndMesspunktSetupAsync();
            }

            // Runs on every SetupUi, also when the wiring above was skipped, so content is
            // reloaded for the current form after each resume.
            RefreshUi();
        }

        private List<View> _fadeViewsCache;
        /// <summary>
        /// The views faded out and in around each reload, looked up once and cached. The lookups
        /// stay valid because the layout is set only in OnCreate. PosNrX2 is not in the list, so
        /// its alpha is left alone.
        /// </summary>
        private List<View> _fadeViews
        {
            get
            {
                if(_fadeViewsCache == null)
                {
                    _fadeViewsCache = new List<View>();
                    _fadeViewsCache.Add(FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionArtikelBezeichnung));
                    _fadeViewsCache.Add(FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionArtikelCode1));
                    _fadeViewsCache.Add(FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionArtikelCode2));
                    _fadeViewsCache.Add(FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionPosNr));
                    _fadeViewsCache.Add(FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionPosNrX1));
                    _fadeViewsCache.Add(FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionArtikelBeschreibung));
                    _fadeViewsCache.Add(FindViewById<RensanixWebView>(Resource.Id.RensanixWebViewMedizinischeKompressionProduktMerkmale));
                    _fadeViewsCache.Add(FindViewById<LinearLayout>(Resource.Id.LinearLayoutIndikationen));
                    _fadeViewsCache.Add(FindViewById<LinearLayout>(Resource.Id.LinearLayoutForm));
                    _fadeViewsCache.Add(FindViewById<LinearLayout>(Resource.Id.LinearLayoutSpitze));
                    _fadeViewsCache.Add(FindViewById<LinearLayout>(Resource.Id.LinearLayoutFarben));
                    _fadeViewsCache.Add(FindViewById<LinearLayout>(Resource.Id.LinearLayoutGroessenUndMesspunkt));
                }

                return _fadeViewsCache;
            }
        }

        /// <summary>
        /// Reloads everything that depends on the selected form (Ad, Ag or At) and fades the
        /// content back in. It is async void, so callers such as the form click handlers do not
        /// wait for it; a call while one is running makes that one run again when it ends.
        /// </summary>
        private async void RefreshUi()
        {
            // There is nothing to show before SetupUi has created the wrapper; a call this early
            // does not set the rerun flag either.
            if(_currentProduct == null)
            {
                return;
            }

            foreach (var view in _fadeViews)
            {
                view.Alpha = 0;
            }

            // The views are hidden before this check, so a call that arrives while a refresh is
            // running still blanks the content; the running refresh then runs once more, for the
            // form chosen meanwhile, and fades it back in.
            if (_refreshUiRunning)
            {
                _refreshUiNochmal = true;
                return;
            }

            // Set before the first await. From here to the end of the run, any other call only
            // marks a rerun.
            _refreshUiRunning = true;

            // Pager images come from the products of the chosen form. Awaiting them keeps the
            // texts and sections from updating before the images are in.
            var products = _currentProduct.ProductsFuerForm(_currentProduct.CurrentForm);
            await _viewPagerControl.LoadImages(products);

            // Every form-dependent text is set again here, because after a picture tap only
            // CurrentForm has changed.
            base.FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionArtikelCode1).Text = _currentProduct.ArtikelNummern(_currentProduct.CurrentForm).FirstOrDefault();
            base.FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionArtikelCode2).Text = _currentProduct.ArtikelNummern(_currentProduct.CurrentForm).LastOrDefault();
            base.FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionPosNrX1).Text = _currentProduct.TextPosNr1(_currentProduct.CurrentForm);
            base.FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionPosNrX2).Text = _currentProduct.TextPosNr2(_currentProduct.CurrentForm);
            base.FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionArtikelBeschreibung).Text = RensanixSettings.GlyphReplacementNeoTechStd(_currentProduct.ProductDescriptionFormatted(_currentProduct.CurrentForm));

            // The sections reload in a fixed order. The size chart is awaited because its file
            // name is looked up asynchronously, and the button bar is updated last from the same
            // product.
            AdAgAtImages();
            Produktmerkmale();
            Indikationen();
            Form();
            Farben();
            await GroessenUndMesspunktAsync();

            ButtonLeiste();

            // A 250 ms pause separates the reloads from the fade-in.
            await Task.Delay(250);

            // The outer container is made fully opaque here; the individual fade views are brought
            // back below.
            base.FindViewById<LinearLayout>(Resource.Id.linearLayoutMainContainer).Alpha = 1;

            // One animation from transparent to opaque over 750 ms, accelerating, wrapped in a set
            // that every fade view shares.
            var alphaAnimation = new Android.Views.Animations.AlphaAnimation(0f, 1f);
            alphaAnimation.Interpolator = new Android.Views.Animations.AccelerateInterpolator();
            alphaAnimation.Duration = 750;
            var animationSet = new Android.Views.Animations.AnimationSet(false);
            animationSet.AddAnimation(alphaAnimation);

            var atLeastOnePosNrIsVisible = false;

            // Position visibility is decided again from the freshly set texts, as in SetupUi,
            // because the new form may have different position numbers.
            if (String.IsNullOrEmpty(_textViewPosNrx1?.Text))
            {
                _textViewPosNrx1.Visibility = ViewStates.Gone;
            }
            else
            {
                _textViewPosNrx1.Visibility = ViewStates.Visible;
                atLeastOnePosNrIsVisible = true;
            }
            if (String.IsNullOrEmpty(_textViewPosNrx2?.Text))
            {
                _textViewPosNrx2.Visibility = ViewStates.Gone;
            }
            else
            {
                _textViewPosNrx2.Visibility = ViewStates.Visible;
                atLeastOnePosNrIsVisible = true;
            }

            // The heading shows when at least one of the two lines is visible; when both texts are
            // empty, all three views are Gone.
            _textViewPosNr.Visibility = (atLeastOnePosNrIsVisible) ? ViewStates.Visible : ViewStates.Gone;

            // Alpha 1 is the end state, and Invalidate asks each view to redraw with it.
            foreach (var view in _fadeViews)
            {
                view.Animation = animationSet;
                view.Alpha = 1;
                view.Invalidate();
            }

            // Awaited before the guard is released, so the button visibility belongs to this run.
            await _productButtonLeiste.RefreshButtonVisibility(this);

            // The guard is cleared before the rerun check, so the recursive call is not itself
            // turned into a rerun flag. Example: taps on AG and then AD during one run leave
            // CurrentForm at AD, and the single rerun reloads everything for AD.
            _refreshUiRunning = false;
            if (_refreshUiNochmal)
            {
                _refreshUiNochmal = false;
                RefreshUi();
            }
        }

        /// <summary>
        /// These three properties look the views up on every read instead of caching them.
        /// </summary>
        private TextView _textViewPosNr
        {
            get
            {
                return base.FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionPosNr);
            }
        }
        private TextView _textViewPosNrx1
        {
            get
            {
                return base.FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionPosNrX1);
            }
        }
        private TextView _textViewPosNrx2
        {
            get
            {
                return base.FindViewById<TextView>(Resource.Id.TextViewMedizinischeKompressionPosNrX2);
            }
        }

        /// <summary>
        /// Recolours the three form pictures. The picture matching CurrentForm is drawn with the
        /// product colour and a fixed text colour, the other two with a fixed neutral pair. All
        /// three are reloaded each time, so the look follows any change of form or product.
        /// </summary>
        private void AdAgAtImages()
        {
            // The keys are placeholder names in the SVG text that SvgImageLoader replaces; this
            // set marks the selected form.
            var jkcolorDictKlassArtikel = new Dictionary<string, string>();
            jkcolorDictKlassArtikel["jkcolorvalue"] = _currentProduct.HexColor;
            jkcolorDictKlassArtikel["jktextolorvalue"] = "FFFFFF";

            // The same placeholders filled with fixed values, for the two forms that are not
            // selected.
            var jkcolorDictKlass = new Dictionary<string, string>();
            jkcolorDictKlass["jkcolorvalue"] = "EDEDED";
            jkcolorDictKlass["jktextolorvalue"] = "797979";

            var imageViewMedKomAd = (ImageView)FindViewById(Resource.Id.ImageViewMedKomAd);
            var imageViewMedKomAg = (ImageView)FindViewById(Resource.Id.ImageViewMedKomAg);
            var imageViewMedKomAt = (ImageView)FindViewById(Resource.Id.ImageViewMedKomAt);

            // Each picture gets a third of the screen width minus four margins, using integer
            // division: a 1080 px screen with a Margin of 10 gives 1080 / 3 - 40 = 320.
            var width = this.Resources.DisplayMetrics.WidthPixels / 3 - 4 * MkUi.Margin;

            // Only the picture that receives jkcolorDictKlassArtikel changes between cases. In
            // category TREND the AG and AT pictures use their TREND files: CurrentForm AG in TREND
            // loads AG_TREND-01.svg coloured, with AD.svg and at_atu.svg neutral. A form outside
            // the three cases leaves the pictures unchanged.
            switch (_currentProduct.CurrentForm)
            {
                case MedKompFormType.AD:
                    if(_currentProduct.Category == "TREND")
                    {
                        SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.AG_TREND-01.svg", width, imageViewMedKomAg, jkcolorDictKlass);
                    }
                    else { 
                        SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.AG.svg", width, imageViewMedKomAg, jkcolorDictKlass);
                    }
                    SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.AD.svg", width, imageViewMedKomAd, jkcolorDictKlassArtikel);
                    SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression."+ AtOrAtAtuFile, width, imageViewMedKomAt, jkcolorDictKlass);
                    break;

                case MedKompFormType.AG:
                    if (_currentProduct.Category == "TREND")
                    {
                        SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.AG_TREND-01.svg", width, imageViewMedKomAg, jkcolorDictKlassArtikel);
                    }
                    else { 
                        SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.AG.svg", width, imageViewMedKomAg, jkcolorDictKlassArtikel);
                    }
                    SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.AD.svg", width, imageViewMedKomAd, jkcolorDictKlass);
                    SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression."+ AtOrAtAtuFile, width, imageViewMedKomAt, jkcolorDictKlass);
                    break;

                case MedKompFormType.AT:
                    if (_currentProduct.Category == "TREND")
                    {
                        SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.AG_TREND-01.svg", width, imageViewMedKomAg, jkcolorDictKlass);
                    }
                    else { 
                        SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.AG.svg", width, imageViewMedKomAg, jkcolorDictKlass);
                    }
                    SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.AD.svg", width, imageViewMedKomAd, jkcolorDictKlass);
                    SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression."+ AtOrAtAtuFile, width, imageViewMedKomAt, jkcolorDictKlassArtikel);
                    break;
            }
        }

        /// <summary>
        /// File name of the AT picture. The TREND category has its own file, and every other
        /// category, null included, uses AT.svg. The comparison is exact and case-sensitive.
        /// </summary>
        private string AtOrAtAtuFile
        {
            get
            {
                if (_currentProduct.Category == "TREND")
                    return "at_atu.svg";
                else
                    return "AT.svg";
            }
        }

        /// <summary>
        /// Loads an embedded SVG as text, applies the placeholder replacements and hands the string
        /// to FFImageLoading at the given width with full caching. A null or empty dictionary
        /// leaves the text as stored.
        /// </summary>
        private void SvgImageLoader(string resourcePath, int width, ImageView imageView, Dictionary<String, String> replaceColorDict)
        {
            var svgText = EmbeddedResourceLoader.LoadTextFromEmbeddedResource(resourcePath);
            if(replaceColorDict != null)
            {
                if(replaceColorDict.Keys?.Count > 0)
                {
                    foreach (var key in replaceColorDict.Keys)
                    {
                        // Each key is replaced in turn across the whole text, and every occurrence
                        // of a key changes, not only the first.
                        svgText = svgText.Replace(key, replaceColorDict[key]);
                    }
                }
            }

            ImageService.Instance.LoadString(svgText, DataEncodingType.RAW).WithCustomDataResolver(new FFImageLoading.Svg.Platform.SvgDataResolver(width,0,true)).WithCache(CacheType.All).Into(imageView);
        }

        /// <summary>
        /// Fills the product feature area from the first product of the chosen form. It shows the
        /// child frame picture when flagged, scrolls to the top and loads the features into the web
        /// view through a JavaScript layout call.
        /// </summary>
        private void Produktmerkmale()
        {
            // Returns without changes when there is no wrapper or the list is null or empty, so
            // the previous content stays in place.
            if ((_currentProduct == null) || (_currentProducts == null) || (_currentProducts.Count == 0))
            {
                return;
            }

            var productsForType = _currentProduct.ProductsFuerForm(_currentProduct.CurrentForm);

            // The same applies to a form with no products; FirstProduct is used only after this
            // check.
            if ( (productsForType == null) || (productsForType.Count==0) )
            {
                return;
            }

            var childImageView = (ImageView)FindViewById(Resource.Id.imageViewMedizinischeKompressionKinderRahtmen);
            var pictureChilds = _currentProduct.FirstProduct.PictureChilds;

            // Only the exact string Ja shows the frame picture; any other value, null included,
            // hides it.
            if (pictureChilds == "Ja")
            {
                childImageView.Visibility = ViewStates.Visible;
            }
            else
            {
                childImageView.Visibility = ViewStates.Gone;
            }

            var scrollView = (ScrollView)FindViewById(Resource.Id.ScrollViewMedizinischeKompression);
            // Each reload starts the scroll view at the top, so a new form is not shown half
            // scrolled.
            scrollView.ScrollTo(0,0);

            var webView = (RensanixWebView)FindViewById(Resource.Id.RensanixWebViewMedizinischeKompressionProduktMerkmale);
            // The web view is made transparent before its new content loads; the fade loop in
            // RefreshUi makes it opaque again.
            webView.Alpha = 0;
            var htmlJavaScript = _currentProduct.FirstProduct.HtmlJavaScriptLayoutMedizinischeKompressionProduktmerkmale(MkUi.FontSize, 80);
            // The HTML snippet becomes the third string argument of Layout1, inside double quotes,
            // after two fixed marker strings. The resulting javascript: call is passed along with
            // produktdetails.html. FontSize and 80 go to the product method that builds the
            // snippet.
            var layoutScriptString = "javascript:Layout1(\"#jk5122#\",\"#jk5123#\",\"" + htmlJavaScript + "\")";
            webView.JKWebViewInit(this,"produktdetails.html", layoutScriptString, false);
        }
        /// <summary>
        /// Shows the button bar only when the chosen form has a product, and sets the favourite
        /// icon from that product's FavoritMarkiert flag.
        /// </summary>
        private void ButtonLeiste()
        {
            var relativeLayoutButtonLeiste = (RelativeLayout)FindViewById(Resource.Id.relativeLayoutButtonLeiste);

            if (_currentProduct?.FirstProduct == null)
            {
                relativeLayoutButtonLeiste.Visibility = ViewStates.Gone;
                return;
            }

            relativeLayoutButtonLeiste.Visibility = ViewStates.Visible;

            var imageButtonFavoriten = (ImageButton)FindViewById(Resource.Id.ProductFavoritenButton);

            if (_currentProduct.FirstProduct.FavoritMarkiert)
            {
                imageButtonFavoriten.SetImageResource(Resource.Drawable.ic_favorit_aktiv);
            }
            else
            {
                imageButtonFavoriten.SetImageResource(Resource.Drawable.ic_favorit_inaktiv);
            }
        }

        // Indikationen
        private void IndikationenSetup()
        {
            // Without a product nothing is wired, and _abschnitteVerbunden stays false, so the
            // next SetupUi calls this again.
            if (_currentProduct?.FirstProduct == null)
            {
                return;
            }

            var linearLayout = (LinearLayout)FindViewById(Resource.Id.LinearLayoutIndikationen);
            var linearLayoutIndikationenInside = (LinearLayout)FindViewById(Resource.Id.linearLayoutIndikationenInside);

            var textViewIndikationen = (TextView)FindViewById(Resource.Id.productIndikationen);
            textViewIndikationen.SetTypeface(_typefaceUniversBold, TypefaceStyle.Normal);
            textViewIndikationen.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);

            var chevronIconIndikationen = (TextView)FindViewById(Resource.Id.chevronIconIndikationen);
            chevronIconIndikationen.SetTypeface(FontAwesome.FontAwesomeTypeFace(this), TypefaceStyle.Normal);
            chevronIconIndikationen.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);
            chevronIconIndikationen.Text = FontAwesome.FAChevronRight;

            // The whole section starts hidden; Indikationen makes it visible when the product has
            // indication text.
            linearLayout.Visibility = ViewStates.Gone;

            // Toggles the inner panel and swaps the chevron between right (closed) and down
            // (open).
            linearLayout.Click += (sender, e) => {
                if(linearLayoutIndikationenInside.Visibility == ViewStates.Visible)
                {
                    linearLayoutIndikationenInside.Visibility = ViewStates.Gone;
                    chevronIconIndikationen.Text = FontAwesome.FAChevronRight;
                }
                else
                {
                    linearLayoutIndikationenInside.Visibility = ViewStates.Visible;
                    chevronIconIndikationen.Text = FontAwesome.FAChevronDown;
                }

                linearLayoutIndikationenInside.Invalidate();
                linearLayout.Invalidate();
            };
        }
        /// <summary>
        /// Runs on each refresh. It hides the section when the first product has no indication
        /// text; otherwise it shows the section and loads the indication HTML the same way
        /// Produktmerkmale loads the features. The chevron text is reset to the closed arrow.
        /// </summary>
        private void Indikationen()
        {
            if (_currentProduct?.FirstProduct == null)
            {
                return;
            }

            var linearLayout = (LinearLayout)FindViewById(Resource.Id.LinearLayoutIndikationen);
            var webView = (RensanixWebView)FindViewById(Resource.Id.RensanixWebViewMedizinischeKompressionIndikationen);

            var chevronIcon = (TextView)FindViewById(Resource.Id.chevronIconIndikationen);
            chevronIcon.Text = FontAwesome.FAChevronRight;

            if (String.IsNullOrEmpty(_currentProduct.FirstProduct.ProjectIndicationsCompleteText))
            {
                linearLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                linearLayout.Visibility = ViewStates.Visible;

                var htmlJavaScript = _currentProduct.FirstProduct.HtmlJavaScriptLayoutMedizinischeKompressionIndikationen(MkUi.FontSize, 80);
                var layoutScriptString = "javascript:Layout1(\"#jk5122#\",\"#jk5123#\",\"" + htmlJavaScript + "\")";
                webView.JKWebViewInit(this, "produktdetails.html", layoutScriptString, false);
            }
        }
        /// <summary>
        /// Wires the Form section the same way as the indications: a styled heading, a closed
        /// chevron and a toggle of the inner panel. Unlike the indications, the section itself is
        /// not hidden here.
        /// </summary>
        private void FormSetup()
        {
            if (_currentProduct?.FirstProduct == null)
            {
                return;
            }

            var linearLayout = (LinearLayout)FindViewById(Resource.Id.LinearLayoutForm);
            var linearLayoutFormInside = (LinearLayout)FindViewById(Resource.Id.linearLayoutFormInside);

            var textViewForm = (TextView)FindViewById(Resource.Id.productForm);
            textViewForm.SetTypeface(_typefaceUniversBold, TypefaceStyle.Normal);
            textViewForm.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);

            var chevronIconForm = (TextView)FindViewById(Resource.Id.chevronIconForm);
            chevronIconForm.SetTypeface(FontAwesome.FontAwesomeTypeFace(this), TypefaceStyle.Normal);
            chevronIconForm.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);
            chevronIconForm.Text = FontAwesome.FAChevronRight;

            linearLayout.Click += (sender, e) => {
                if (linearLayoutFormInside.Visibility == ViewStates.Visible)
                {
                    linearLayoutFormInside.Visibility = ViewStates.Gone;
                    chevronIconForm.Text = FontAwesome.FAChevronRight;
                }
                else
                {
                    linearLayoutFormInside.Visibility = ViewStates.Visible;
                    chevronIconForm.Text = FontAwesome.FAChevronDown;
                }

                linearLayoutFormInside.Invalidate();
                linearLayout.Invalidate();
            };
        }
        /// <summary>
        /// Loads the drawing for the chosen form into the Form panel without colour replacement. AD
        /// has one file, while AG and AT have TREND variants.
        /// </summary>
        private void Form()
        {
            if (_currentProduct?.FirstProduct == null)
            {
                return;
            }

            var linearLayoutFormInside = (LinearLayout)FindViewById(Resource.Id.linearLayoutFormInside);
            var imageViewForm = (ImageView)FindViewById(Resource.Id.ImageViewMedizinischeKompressionFormPicture);
            // Half the inner panel's width in pixels, truncated: a 600 px panel gives 300.
            // View.Width is 0 until the panel has been laid out at least once.
            var imageWidth = (int)(linearLayoutFormInside.Width * 0.5);

            switch (_currentProduct.CurrentForm)
            {
                case MedKompFormType.AD:
                    SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.form-ad.svg", imageWidth, imageViewForm, null);
                    break;

                case MedKompFormType.AG:
                    if (_currentProduct.Category == "TREND")
                        SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.form_ag_trend.svg", imageWidth, imageViewForm, null);
                    else
                        SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.form-ag.svg", imageWidth, imageViewForm, null);
                    break;

                case MedKompFormType.AT:
                    SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression."+ FormAtOrAtAtuFile, imageWidth, imageViewForm, null);
                    break;

            }
        }

        /// <summary>
        /// The same TREND rule as AtOrAtAtuFile, applied to the Form panel drawing.
        /// </summary>
        private string FormAtOrAtAtuFile
        {
            get
            {
                if (_currentProduct.Category == "TREND")
                    return "form-at_atu.svg";
                else
                    return "form-at.svg";
            }
        }

        /// <summary>
        /// Styles the tip section, wires its toggle and then loads the open and closed tip
        /// drawings. It has no product check, so it also runs when the other setups return early.
        /// </summary>
        private void SpitzeSetup()
        {
            var linearLayout = (LinearLayout)FindViewById(Resource.Id.LinearLayoutSpitze);
            var linearLayoutSpitzeInside = (LinearLayout)FindViewById(Resource.Id.linearLayoutSpitzeInside);

            var textViewSpitze = (TextView)FindViewById(Resource.Id.productSpitze);
            textViewSpitze.SetTypeface(_typefaceUniversBold, TypefaceStyle.Normal);
            textViewSpitze.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);

            var chevronIconSpitze = (TextView)FindViewById(Resource.Id.chevronIconSpitze);
            chevronIconSpitze.SetTypeface(FontAwesome.FontAwesomeTypeFace(this), TypefaceStyle.Normal);
            chevronIconSpitze.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);
            chevronIconSpitze.Text = FontAwesome.FAChevronRight;

            linearLayout.Click += (sender, e) => {
                if (linearLayoutSpitzeInside.Visibility == ViewStates.Visible)
                {
                    linearLayoutSpitzeInside.Visibility = ViewStates.Gone;
                    chevronIconSpitze.Text = FontAwesome.FAChevronRight;
                }
                else
                {
                    linearLayoutSpitzeInside.Visibility = ViewStates.Visible;
                    chevronIconSpitze.Text = FontAwesome.FAChevronDown;
                }

                linearLayoutSpitzeInside.Invalidate();
                linearLayout.Invalidate();
            };

            var textViewSpitzeOffen = (TextView)FindViewById(Resource.Id.productSpitzeOffen);
            textViewSpitzeOffen.SetTypeface(_typefaceUniversLight, TypefaceStyle.Normal);
            textViewSpitzeOffen.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);

            var textViewSpitzeGeschlossen = (TextView)FindViewById(Resource.Id.productSpitzeGeschlossen);
            textViewSpitzeGeschlossen.SetTypeface(_typefaceUniversLight, TypefaceStyle.Normal);
            textViewSpitzeGeschlossen.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);

            var imageViewOffeneSpitze = (ImageView)FindViewById(Resource.Id.ImageViewMedizinischeKompressionOffeneSpitze);
            var imageViewGeschlossene = (ImageView)FindViewById(Resource.Id.ImageViewMedizinischeKompressionGeschlosseneSpitze);

            // Only half of the inner panel's current width is used.
            var width = (int)(linearLayoutSpitzeInside.Width * 0.5);

            // These drawings do not depend on the form, so unlike the Form panel they are not
            // reloaded in RefreshUi.
            SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.offene-spitze.svg", width, imageViewOffeneSpitze, null);
            SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.geschlossene-spitze.svg", width, imageViewGeschlossene, null);
        }
        /// <summary>
        /// Styles the colour section and its six label slots. Farben decides later which slots
        /// show, and with what text and colour.
        /// </summary>
        private void FarbenSetup()
        {
            if (_currentProduct?.FirstProduct == null)
            {
                return;
            }

            var linearLayout = (LinearLayout)FindViewById(Resource.Id.LinearLayoutFarben);
            var linearLayoutFarbenInside = (LinearLayout)FindViewById(Resource.Id.linearLayoutFarbenInside);

            var textViewFarben = (TextView)FindViewById(Resource.Id.productFarben);
            textViewFarben.SetTypeface(_typefaceUniversBold, TypefaceStyle.Normal);
            textViewFarben.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);

            var chevronIconFarben = (TextView)FindViewById(Resource.Id.chevronIconFarben);
            chevronIconFarben.SetTypeface(FontAwesome.FontAwesomeTypeFace(this), TypefaceStyle.Normal);
            chevronIconFarben.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);
            chevronIconFarben.Text = FontAwesome.FAChevronRight;

            linearLayout.Click += (sender, e) => {
                if (linearLayoutFarbenInside.Visibility == ViewStates.Visible)
                {
                    linearLayoutFarbenInside.Visibility = ViewStates.Gone;
                    chevronIconFarben.Text = FontAwesome.FAChevronRight;
                }
                else
                {
                    linearLayoutFarbenInside.Visibility = ViewStates.Visible;
                    chevronIconFarben.Text = FontAwesome.FAChevronDown;
                }

                linearLayoutFarbenInside.Invalidate();
                linearLayout.Invalidate();
            };

            // The six slot views keep fixed ids, and Farben fills them by position, so slot 0
            // shows whatever colour comes first in the list.
            var textViewColor1 = (TextView)FindViewById(Resource.Id.productFarbeWeiss);
            textViewColor1.SetTypeface(_typefaceUniversLight, TypefaceStyle.Normal);
            textViewColor1.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);

            var textViewColor2 = (TextView)FindViewById(Resource.Id.productFarbeSchwarz);
            textViewColor2.SetTypeface(_typefaceUniversLight, TypefaceStyle.Normal);
            textViewColor2.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);

            var textViewColor3 = (TextView)FindViewById(Resource.Id.productFarbeBeige);
            textViewColor3.SetTypeface(_typefaceUniversLight, TypefaceStyle.Normal);
            textViewColor3.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);

            var textViewColor4 = (TextView)FindViewById(Resource.Id.productFarbeCaramel);
            textViewColor4.SetTypeface(_typefaceUniversLight, TypefaceStyle.Normal);
            textViewColor4.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);

            var textViewColor5 = (TextView)FindViewById(Resource.Id.productFarbeMokka);
            textViewColor5.SetTypeface(_typefaceUniversLight, TypefaceStyle.Normal);
            textViewColor5.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);

            var textViewColor6 = (TextView)FindViewById(Resource.Id.productFarbeSchoko);
            textViewColor6.SetTypeface(_typefaceUniversLight, TypefaceStyle.Normal);
            textViewColor6.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);
        }
        /// <summary>
        /// Spreads the product's MedKompColors over six fixed slots in list order, and marks slots
        /// past the end of the list as hidden.
        /// </summary>
        private void Farben()
        {
            if (_currentProduct?.FirstProduct == null)
            {
                return;
            }

            var colors = _currentProduct.MedKompColors;

            // With two colours, slots 0 and 1 show them, slot 2 is Invisible, and slots 3 to 5 are
            // Gone because fewer than four colours exist. With five colours only slot 5 is hidden,
            // as Invisible.
            for (var i = 0; i < 6; i++)
            {
                bool hidden = false;
                // Hidden slots keep the enum default 0. FarbenElement still derives a hex value
                // for it, but that value is not drawn.
                MedKompColor medKompColor = 0;

                if (i < colors.Count)
                {
                    medKompColor = colors[i];
                }
                else
                {
                    hidden = true;
                }

                // secondRowHidden has the same value in all six calls. It is true when there are
                // fewer than four colours, which lets slots 3 to 5 collapse entirely.
                FarbenElement(i, medKompColor, hidden, (colors.Count < 4) );
            }
        }
        /// <summary>
        /// Shows or hides one colour slot. A shown slot gets the enum name as its label and a
        /// circle SVG drawn at width 200 with the slot colour filled in.
        /// </summary>
        private void FarbenElement(int index, MedKompColor medKompColor, bool hidden, bool secondRowHidden)
        {
            var jkcolorDictKlass = new Dictionary<string, string>();
            // The circle SVG contains this fixed code, which is replaced by the colour's hex
            // value.
            jkcolorDictKlass["1AB143"] = RensanixProduktMedKomp.HexColorForMedKompColor(medKompColor);

            switch(index)
            {
                case 0:
                    // Slot 0 hides as Gone. It is hidden only when the list is empty, and then
                    // secondRowHidden also collapses slots 3 to 5.
                    if(hidden)
                    {
                        FindViewById<TextView>(Resource.Id.productFarbeWeiss).Visibility = ViewStates.Gone;
                        FindViewById<ImageView>(Resource.Id.svgFarbeWeiss).Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        var textView = FindViewById<TextView>(Resource.Id.productFarbeWeiss);
                        textView.Visibility = ViewStates.Visible;
                        textView.Text = medKompColor.ToString();

                        var imageView = FindViewById<ImageView>(Resource.Id.svgFarbeWeiss);
                        imageView.Visibility = ViewStates.Visible;
                        SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.circle.svg", 200, imageView, jkcolorDictKlass);
                    }
                    break;

                case 1:
                    if (hidden)
                    {
                        // Slots 1 and 2 turn Invisible rather than Gone, so the shown slots of the
                        // first row keep their positions.
                        FindViewById<TextView>(Resource.Id.productFarbeSchwarz).Visibility = ViewStates.Invisible;
                        FindViewById<ImageView>(Resource.Id.svgFarbeSchwarz).Visibility = ViewStates.Invisible;
                    }
                    else
                    {
                        var textView = FindViewById<TextView>(Resource.Id.productFarbeSchwarz);
                        textView.Visibility = ViewStates.Visible;
                        textView.Text = medKompColor.ToString();

                        var imageView = FindViewById<ImageView>(Resource.Id.svgFarbeSchwarz);
                        imageView.Visibility = ViewStates.Visible;
                        SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.circle.svg", 200, imageView, jkcolorDictKlass);
                    }
                    break;

                case 2:
                    if (hidden)
                    {
                        FindViewById<TextView>(Resource.Id.productFarbeBeige).Visibility = ViewStates.Invisible;
                        FindViewById<ImageView>(Resource.Id.svgFarbeBeige).Visibility = Android.Views.ViewStates.Invisible;
                    }
                    else
                    {
                        var textView = FindViewById<TextView>(Resource.Id.productFarbeBeige);
                        textView.Visibility = ViewStates.Visible;
                        textView.Text = medKompColor.ToString();

                        var imageView = FindViewById<ImageView>(Resource.Id.svgFarbeBeige);
                        imageView.Visibility = ViewStates.Visible;
                        SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.circle.svg", 200, imageView, jkcolorDictKlass);
                    }
                    break;

                case 3:
                    if (hidden)
                    {
                        // Slots 3 to 5 are Gone when fewer than four colours exist, so that row
                        // takes no space. Otherwise they are Invisible, which keeps the shown
                        // slots aligned.
                        if(secondRowHidden)
                        {
                            FindViewById<TextView>(Resource.Id.productFarbeCaramel).Visibility = ViewStates.Gone;
                            FindViewById<ImageView>(Resource.Id.svgFarbeCaramel).Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            FindViewById<TextView>(Resource.Id.productFarbeCaramel).Visibility = ViewStates.Invisible;
                            FindViewById<ImageView>(Resource.Id.svgFarbeCaramel).Visibility = Android.Views.ViewStates.Invisible;
                        }
                    }
                    else
                    {
                        var textView = FindViewById<TextView>(Resource.Id.productFarbeCaramel);
                        textView.Visibility = ViewStates.Visible;
                        textView.Text = medKompColor.ToString();

                        var imageView = FindViewById<ImageView>(Resource.Id.svgFarbeCaramel);
                        imageView.Visibility = ViewStates.Visible;
                        SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.circle.svg", 200, imageView, jkcolorDictKlass);
                    }
                    break;

                case 4:
                    if (hidden)
                    {
                        if (secondRowHidden)
                        {
                            FindViewById<TextView>(Resource.Id.productFarbeMokka).Visibility = ViewStates.Gone;
                            FindViewById<ImageView>(Resource.Id.svgFarbeMokka).Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            FindViewById<TextView>(Resource.Id.productFarbeMokka).Visibility = ViewStates.Invisible;
                            FindViewById<ImageView>(Resource.Id.svgFarbeMokka).Visibility = ViewStates.Invisible;
                        }
                    }
                    else
                    {
                        var textView = FindViewById<TextView>(Resource.Id.productFarbeMokka);
                        textView.Visibility = ViewStates.Visible;
                        textView.Text = medKompColor.ToString();

                        var imageView = FindViewById<ImageView>(Resource.Id.svgFarbeMokka);
                        imageView.Visibility = ViewStates.Visible;
                        SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.circle.svg", 200, imageView, jkcolorDictKlass);
                    }
                    break;

                case 5:
                    if (hidden)
                    {
                        if (secondRowHidden)
                        {
                            FindViewById<TextView>(Resource.Id.productFarbeSchoko).Visibility = ViewStates.Gone;
                            FindViewById<ImageView>(Resource.Id.svgFarbeSchoko).Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            FindViewById<TextView>(Resource.Id.productFarbeSchoko).Visibility = ViewStates.Invisible;
                            FindViewById<ImageView>(Resource.Id.svgFarbeSchoko).Visibility = ViewStates.Invisible;
                        }
                    }
                    else
                    {
                        var textView = FindViewById<TextView>(Resource.Id.productFarbeSchoko);
                        textView.Visibility = ViewStates.Visible;
                        textView.Text = medKompColor.ToString();

                        var imageView = FindViewById<ImageView>(Resource.Id.svgFarbeSchoko);
                        imageView.Visibility = ViewStates.Visible;
                        SvgImageLoader("MimeNia.EmbeddedResources.UserInterface.MedizinischeKompression.circle.svg", 200, imageView, jkcolorDictKlass);
                    }
                    break;
            }
        }

        /// <summary>
        /// Wires the size and measuring point section: a styled heading, a toggle of the inner
        /// panel, and a tap on the chart image that opens it full screen. At the end, the whole
        /// section is hidden when the current form has no chart file name.
        /// </summary>
        private async Task GroessenUndMesspunktSetupAsync()
        {
            if (_currentProduct?.FirstProduct == null)
            {
                return;
            }

            var linearLayoutOuter = (LinearLayout)FindViewById(Resource.Id.LinearLayoutGroessenUndMesspunkt);
            var linearLayout = (LinearLayout)FindViewById(Resource.Id.linearLayoutGroessenUndMesspunktInside);

            var textViewGroessenUndMesspunkt = (TextView)FindViewById(Resource.Id.sizesAndMesspointToggle);
            textViewGroessenUndMesspunkt.SetTypeface(_typefaceUniversBold, TypefaceStyle.Normal);
            textViewGroessenUndMesspunkt.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);

            var chevronIconGroessenUndMesspunkt = (TextView)FindViewById(Resource.Id.chevronIconGroessenUndMesspunkt);
            chevronIconGroessenUndMesspunkt.SetTypeface(FontAwesome.FontAwesomeTypeFace(this), TypefaceStyle.Normal);
            chevronIconGroessenUndMesspunkt.SetTextSize(ComplexUnitType.Dip, MkUi.FontSize);
            chevronIconGroessenUndMesspunkt.Text = FontAwesome.FAChevronRight;

            linearLayoutOuter.Click += (sender, e) => {
                if (linearLayout.Visibility == ViewStates.Visible)
                {
                    linearLayout.Visibility = ViewStates.Gone;
                    chevronIconGroessenUndMesspunkt.Text = FontAwesome.FAChevronRight;
                }
                else
                {
                    linearLayout.Visibility = ViewStates.Visible;
                    chevronIconGroessenUndMesspunkt.Text = FontAwesome.FAChevronDown;
                }

                linearLayout.Invalidate();
                linearLayoutOuter.Invalidate();
            };

            var imageView = (ImageView)FindViewById(Resource.Id.image_view_station_1);

            imageView.Click += (sender, e) => {

                // The cast needs the image view to hold a BitmapDrawable at tap time; the bitmap
                // is then compressed as JPEG at quality 100 into memory.
                var bitmap = ((Android.Graphics.Drawables.BitmapDrawable)(imageView.Drawable)).Bitmap;
                var stream = new MemoryStream();
                bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, stream);
                var data = stream.ToByteArray();

                // A new GUID name is used for each tap, so each tap writes a separate file. Only
                // the name is passed to FullscreenImageActivity, in the imagefilename extra.
                var fileName = System.Guid.NewGuid().ToString();
                IocContainer.Resolve<FileHelper>().WriteFile(data, fileName);

                var intentFullscreenImageView = new Intent(this, typeof(FullscreenImageActivity));
                intentFullscreenImageView.PutExtra("imagefilename", fileName);
                StartActivity(intentFullscreenImageView);
            };

            var linearLayoutSizes = (LinearLayout)FindViewById(Resource.Id.LinearLayoutGroessenUndMesspunkt);

            // Checked once here, with the form current at setup time. GroessenUndMesspunktAsync
            // repeats the check on each refresh and can show the section again.
            if (String.IsNullOrEmpty(await _currentProduct.GroessentabelleFilename(_currentProduct.CurrentForm)))
            {
                linearLayoutSizes.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Runs on each refresh. It resolves the chart file for the current form and renders it
        /// into the section, hiding the section when any step finds nothing.
        /// </summary>
        private async Task GroessenUndMesspunktAsync()
        {
            if (_currentProduct?.FirstProduct == null)
            {
                return;
            }

            var linearLayout = (LinearLayout)FindViewById(Resource.Id.linearLayoutGroessenUndMesspunktInside);
            var linearLayoutSizes = (LinearLayout)FindViewById(Resource.Id.LinearLayoutGroessenUndMesspunkt);

            // The section is hidden in three cases: no file name, no file at the resolved local
            // path, or a file with empty text. Only after all three checks pass is it made
            // visible.
            var groessentabelleFile = await _currentProduct.GroessentabelleFilename(_currentProduct.CurrentForm);
            if (String.IsNullOrEmpty(groessentabelleFile))
            {
                linearLayoutSizes.Visibility = ViewStates.Gone;
                return;
            }

            // The chart is rendered at the inner panel's full current width.
            var width = linearLayout.Width;

            // FileHelper turns the file name into a local path, and the file is then read directly
            // from disk with File.Exists and ReadAllText.
            var localPath = IocContainer.Resolve<FileHelper>().LocalFilepathWithBundleCheck(groessentabelleFile);
            if (!File.Exists(localPath))
            {
                linearLayoutSizes.Visibility = ViewStates.Gone;
                return;
            }

            var svgText = File.ReadAllText(localPath);
            if (String.IsNullOrEmpty(svgText))
            {
                linearLayoutSizes.Visibility = ViewStates.Gone;
                return;
            }

            linearLayoutSizes.Visibility = ViewStates.Visible;

            var imageView = (ImageView)FindViewById(Resource.Id.image_view_station_1);
            // The chart SVG is rendered from its text. As with the Form drawing, the width is 0 if
            // the panel has not been laid out yet.
            ImageService.Instance.LoadString(svgText, DataEncodingType.RAW).WithCustomDataResolver(new FFImageLoading.Svg.Platform.SvgDataResolver(width,0,true)).WithCache(CacheType.All).Into(imageView);
            
        }
    }
}
