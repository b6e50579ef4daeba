/*
 * Feeds a ListView of favourite products grouped by display category. The constructor sorts the
 * products and mixes header placeholder rows into one flat list; these rows are marked by
 * SeparatorIdentifier in ItemNo. GetItemViewType assigns each row to one of three kinds: header,
 * compression product or ordinary product. GetView inflates and styles a cell once per kind, then
 * passes the row to LayoutSeparator, LayoutMedKomp or LayoutOrthopaedie to fill in its data. The
 * favourite buttons on product cells toggle FavoritMarkiert through the repository, update the
 * in-memory list and redraw it, so Produkte is the state shared by the constructor, the binding
 * methods and the click handlers.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.Widget;
using Android.Content;
using Android.App;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using SOLLAZO;
using RENSANIX.Core;
using RENSANIX.Core.Model;
using FFImageLoading.Extensions;
using Android.Runtime;

namespace VelriDor.Activities.Adapters
{
    public class FavoritenAdapter : BaseAdapter<RensanixProdukt>
    {
        readonly Activity activity;
        /// <summary>
        /// Flat row list that holds both real products and header placeholders, so Count, the
        /// indexer and every position include the header rows; the click handlers also scan it to
        /// keep favourite flags in step.
        /// </summary>
        public List<RensanixProdukt> Produkte { get; private set; }

        /// <summary>
        /// Written into the ItemNo of placeholder rows; GetItemViewType and GetView recognise a
        /// header only by comparing ItemNo with this value.
        /// </summary>
        const string SeparatorIdentifier = "#jk#separator#";

        public FavoritenAdapter(Activity context, IEnumerable<RensanixProdukt> produkte) : base()
        {
            this.activity = context;

            // Einzellagerung mit Separatoren im Array
            produkte = produkte.OrderBy(x => x.SortOrderAnzeigeKategorie).ThenBy(y => y.ProjectCategoryRelationsPosNo);
            // Holds the category of the last header written; it stays empty until the first
            // product sets it.
            string lastCat = "";
            List<RensanixProdukt> prods = new List<RensanixProdukt>();

            foreach (RensanixProdukt produkt in produkte)
            {
                // Writes the header for the very first product. Example: A and B in category X and
                // C in Y give [header X, A, B, header Y, C]; an empty input gives an empty list.
                if (lastCat == "")
                {
                    // The placeholder is a fresh product that carries only the marker and the
                    // category; LayoutSeparator reads nothing else from it.
                    RensanixProdukt prod = new RensanixProdukt();
                    prod.ItemNo = SeparatorIdentifier;
                    prod.AnzeigeKategorie = produkt.AnzeigeKategorie;
                    prods.Add(prod);
                    lastCat = produkt.AnzeigeKategorie;
                }

                // Once the block above has set lastCat, this only fires on a category change, so
                // the first product does not get a second header.
                if (lastCat != produkt.AnzeigeKategorie)
                {
                    RensanixProdukt prod = new RensanixProdukt();
                    prod.ItemNo = SeparatorIdentifier;
                    prod.AnzeigeKategorie = produkt.AnzeigeKategorie;
                    prods.Add(prod);
                    lastCat = produkt.AnzeigeKategorie;
                }

                prods.Add(produkt);
            }

            this.Produkte = prods;
        }


        public override int Count
        {
            get { return Produkte.Count; }
        }

        public override RensanixProdukt this[int position]
        {
            get { return Produkte[position]; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }


        /// <summary>
        /// Returns 0 for ordinary products, 1 for headers and 2 for compression products that are
        /// not accessories; ListView passes GetView only recycled views of the same type, which
        /// lets GetView skip re-inflation.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            RensanixProdukt prod = Produkte[position];

            // This test comes before the separator test, so a header row is never type 2 only
            // while a new RensanixProdukt defaults to not compression.
            if (prod.IsMedizinischeKompression & !prod.IsZubehoer)
            {
                return 2;
            }

            if (prod.ItemNo == SeparatorIdentifier)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Must stay above the largest value GetItemViewType returns, which is 2, because Android
        /// requires every view type to be below this count.
        /// </summary>
        public override int ViewTypeCount
        {
            get { return 3; }
        }

        /// <summary>
        /// Builds a row in two phases. Without a recycled view, it inflates the layout for the
        /// row's kind and sets fonts, colours, sizes and the click handler once. Then, for new and
        /// recycled views alike, a Layout method writes the row's data.
        /// </summary>
        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            RensanixProdukt prod = Produkte[position];

            bool isSeparator = false;
            if (prod.ItemNo == SeparatorIdentifier)
            {
                isSeparator = true;
            }


            // A given convertView already matches this row's kind thanks to GetItemViewType, so
            // its fonts and click handler can be reused as they are.
            var view = convertView;
            if (view == null)
            {
                if (isSeparator)
                {
                    view = activity.LayoutInflater.Inflate(Resource.Layout.RensanixFavoritenKatSeperator, null);

                    TextView text = view.FindViewById<TextView>(Resource.Id.TextViewKat);
                    Typeface tf = Typeface.CreateFromAsset(activity.Assets, "NeoTechPro-Medium.otf");
                    text.SetTypeface(tf, Typeface.Normal);
                    // The colour is set again in LayoutSeparator because a recycled header may be
                    // reused for a different category.
                    text.SetTextColor(JKColor.JKFarbeRGB(RensanixSingleton.Instance.RensanixFarbeFuerKategorie(prod.AnzeigeKategorie)));
                    text.SetTextSize(Android.Util.ComplexUnitType.Dip, 15);
                }
                else if (prod.IsMedizinischeKompression & !prod.IsZubehoer)
                {
                    view = activity.LayoutInflater.Inflate(Resource.Layout.RensanixFavoritenMedKompCell, null);

                    TextView textViewProdNam = view.FindViewById<TextView>(Resource.Id.TextProduktName);
                    Typeface tf2 = Typeface.CreateFromAsset(activity.Assets, "NeoTechPro-Medium.otf");
                    textViewProdNam.SetTypeface(tf2, Typeface.Normal);
                    textViewProdNam.SetTextColor(JKColor.JKFarbeRGB(RensanixSettings.RensanixFarbeBraun));
                    textViewProdNam.SetTextSize(Android.Util.ComplexUnitType.Dip, MkUi.FontSizeLarge);


                    ImageButton imageButtonSelectFavorit = view.FindViewById<ImageButton>(Resource.Id.buttonProductFavorite);
                    // The tag starts at -1 and is replaced with the product Id by LayoutMedKomp;
                    // the handler reads it at click time, so a recycled cell acts on the product
                    // it currently shows.
                    imageButtonSelectFavorit.Tag = -1;
                    imageButtonSelectFavorit.Click += async (sender, e) =>
                    {
                        int prodId = (int)imageButtonSelectFavorit.Tag;
                        // Reloads the product from the repository so the toggle is based on the
                        // stored flag rather than on the list entry.
                        RensanixProdukt favProd = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProduktByIDAsync(prodId);

                        // If the repository returns null, neither the stored product nor the list
                        // is touched.
                        if (favProd != null)
                        {
                            favProd.FavoritMarkiert = !favProd.FavoritMarkiert;
                            await RensanixSingleton.Instance.RensanixRepo.SaveRensanixProduktAsync(favProd);

                            // Every list entry with the same Id gets the new flag, then
                            // NotifyDataSetChanged rebinds the visible rows so the icons follow.
                            foreach (var change in Produkte)
                            {
                                if (change.Id == prodId)
                                {
                                    change.FavoritMarkiert = favProd.FavoritMarkiert;
                                }
                            }
                            NotifyDataSetChanged();
                        }

                    };
                }
                else
                {
                    view = activity.LayoutInflater.Inflate(Resource.Layout.RensanixFavoritenCell, null);

                    TextView textViewProdNam = view.FindViewById<TextView>(Resource.Id.TextProduktName);
                    Typeface tf2 = Typeface.CreateFromAsset(activity.Assets, "NeoTechStd-Regular.otf");
                    textViewProdNam.SetTypeface(tf2, Typeface.Normal);
                    textViewProdNam.SetTextColor(JKColor.JKFarbeRGB(RensanixSettings.RensanixFarbeBraun));
                    textViewProdNam.SetTextSize(Android.Util.ComplexUnitType.Dip, 15);

                    TextView textViewArtikelNr = view.FindViewById<TextView>(Resource.Id.TextArtikelNr);
                    // LayoutOrthopaedie overwrites each of these texts in the same GetView call;
                    // what lasts from this block is the font, colour and size of each field.
                    textViewArtikelNr.Text = "Art. Nr. 127360";
                    tf2 = Typeface.CreateFromAsset(activity.Assets, "UniversLTStd-BoldCn.otf");
                    textViewArtikelNr.SetTypeface(tf2, Typeface.Normal);
                    textViewArtikelNr.SetTextColor(Android.Graphics.Color.Black);
                    textViewArtikelNr.SetTextSize(Android.Util.ComplexUnitType.Dip, 12);

                    TextView textViewPosNeu = view.FindViewById<TextView>(Resource.Id.TextPosNeu);
                    textViewPosNeu.Text = "Pos. Nr. 23.12.03.2007";
                    tf2 = Typeface.CreateFromAsset(activity.Assets, "UniversLTStd-LightCn.otf");
                    textViewPosNeu.SetTypeface(tf2, Typeface.Normal);
                    textViewPosNeu.SetTextColor(Android.Graphics.Color.Black);
                    textViewPosNeu.SetTextSize(Android.Util.ComplexUnitType.Dip, 12);

                    TextView textViewPosAlt = view.FindViewById<TextView>(Resource.Id.TextPosAlt);
                    textViewPosAlt.Text = "(Bisher 05.12.01.0028)";
                    tf2 = Typeface.CreateFromAsset(activity.Assets, "UniversLTStd-LightCn.otf");
                    textViewPosAlt.SetTypeface(tf2, Typeface.Normal);
                    textViewPosAlt.SetTextColor(Android.Graphics.Color.Black);
                    textViewPosAlt.SetTextSize(Android.Util.ComplexUnitType.Dip, 12);

                    TextView textViewCosts = view.FindViewById<TextView>(Resource.Id.TextProductCost);
                    textViewCosts.Text = "Gesetzliche Zuzahlung € 5 - 10";
                    tf2 = Typeface.CreateFromAsset(activity.Assets, "UniversLTStd-LightCn.otf");
                    textViewCosts.SetTypeface(tf2, Typeface.Normal);
                    textViewCosts.SetTextColor(Android.Graphics.Color.Black);
                    textViewCosts.SetTextSize(Android.Util.ComplexUnitType.Dip, 12);

                    ImageButton imageButtonSelectFavorit = view.FindViewById<ImageButton>(Resource.Id.buttonProductFavorite);
                    // Same tag scheme and toggle as the compression cell; here LayoutOrthopaedie
                    // puts the product Id into the tag.
                    imageButtonSelectFavorit.Tag = -1;
                    imageButtonSelectFavorit.Click += async (sender, e) =>
                    {
                        int prodId = (int)imageButtonSelectFavorit.Tag;
                        RensanixProdukt favProd = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProduktByIDAsync(prodId);

                        if (favProd != null)
                        {
                            favProd.FavoritMarkiert = !favProd.FavoritMarkiert;
                            await RensanixSingleton.Instance.RensanixRepo.SaveRensanixProduktAsync(favProd);

                            foreach (var change in Produkte)
                            {
                                if (change.Id == prodId)
                                {
                                    change.FavoritMarkiert = favProd.FavoritMarkiert;
                                }
                            }
                            NotifyDataSetChanged();
                        }

                    };
                }
            }

            // Daten in den views einfuegen

            if (isSeparator)
            {
                // Runs on every call, so all data-dependent text, colours and icons must be set in
                // these methods rather than in the inflation block above.
                LayoutSeparator(view, prod);
            }
            else if (prod.IsMedizinischeKompression && !prod.IsZubehoer)
            {
                LayoutMedKomp(view, prod);
            }
            else
            {
                LayoutOrthopaedie(view, prod);
            }

            return view;
        }

        void LayoutSeparator(View view, RensanixProdukt produkt)
        {
            TextView textViewKat = view.FindViewById<TextView>(Resource.Id.TextViewKat);
            // DisplayKategorie turns the stored category into the header text, and the colour
            // comes from the same per-category lookup used at inflation.
            textViewKat.Text = RensanixSettings.DisplayKategorie(produkt.AnzeigeKategorie);
            textViewKat.SetTextColor(JKColor.JKFarbeRGB(RensanixSingleton.Instance.RensanixFarbeFuerKategorie(produkt.AnzeigeKategorie)));
        }

        void LayoutOrthopaedie(View view, RensanixProdukt produkt)
        {
            ImageView imageViewProduct = view.FindViewById<ImageView>(Resource.Id.imageProduct);

            // The image is set on every bind, including for recycled cells, so a reused cell does
            // not keep the previous product's picture.
            imageViewProduct.SetImageDrawable(RensanixSingletonAndroid.Instance.LoadProductImageSmall(activity, produkt));

            TextView textViewProdNam = view.FindViewById<TextView>(Resource.Id.TextProduktName);
            textViewProdNam.Text = produkt.ProductDescriptionFormatted;

            // Text berechnen
            TextView textViewArtikelNr = view.FindViewById<TextView>(Resource.Id.TextArtikelNr);
            textViewArtikelNr.Text = produkt.TextArtNr;

            TextView textViewPosNeu = view.FindViewById<TextView>(Resource.Id.TextPosNeu);
            textViewPosNeu.Text = produkt.TextPosNrGermany();

            TextView textViewPosAlt = view.FindViewById<TextView>(Resource.Id.TextPosAlt);
            textViewPosAlt.Text = produkt.TextPosNoGermanyPrev();

            TextView textViewCosts = view.FindViewById<TextView>(Resource.Id.TextProductCost);
            textViewCosts.Text = produkt.HealthInsuranceCodeDescription;

            ImageButton imageButtonSelectFavorit = view.FindViewById<ImageButton>(Resource.Id.buttonProductFavorite);
            // Keeps the button tag equal to the shown product's Id for the handler created in
            // GetView; the icon mirrors FavoritMarkiert, which that handler updates before
            // redrawing.
            imageButtonSelectFavorit.Tag = produkt.Id;
            if (produkt.FavoritMarkiert)
            {
                imageButtonSelectFavorit.SetImageResource(Resource.Drawable.iconFavMarkiert);
            }
            else
            {
                imageButtonSelectFavorit.SetImageResource(Resource.Drawable.iconFavNichtMarkiert);
            }
        }

        void LayoutMedKomp(View view, RensanixProdukt produkt)
        {
            TextView textViewProdNam = view.FindViewById<TextView>(Resource.Id.TextProduktName);
            // The row shows the compression category rather than a product name; the text passes
            // through GlyphReplacementNeoTechPro, matching the NeoTechPro font set on this field
            // at inflation, and is coloured per category.
            textViewProdNam.Text = RensanixSettings.GlyphReplacementNeoTechPro(produkt.MedKompKategorie);
            textViewProdNam.SetTextColor(JKColor.JKFarbeRGB(RensanixSettings.ColorForCategory(produkt.MedKompKategorie)));

            ImageButton imageButtonSelectFavorit = view.FindViewById<ImageButton>(Resource.Id.buttonProductFavorite);
            imageButtonSelectFavorit.Tag = produkt.Id;
            if (produkt.FavoritMarkiert)
            {
                imageButtonSelectFavorit.SetImageResource(Resource.Drawable.iconFavMarkiert);
            }
            else
            {
                imageButtonSelectFavorit.SetImageResource(Resource.Drawable.iconFavNichtMarkiert);
            }
        }


    }
}
