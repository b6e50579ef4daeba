/*
 * Shows a list of RensanixProdukt items as Android list rows, using either a compression-category
 * layout or a standard layout with image, item number and description. GetItemViewType puts each
 * position into one of three view types, and the list only hands GetView a recycled convertView of
 * the same type. Because of that, fonts and sizes set once when a row is inflated stay valid when
 * the row is reused, while GetView sets the per-item text, colour and image on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

using FFImageLoading;
using FFImageLoading.Views;
using FFImageLoading.Svg.Platform;

using SOLLAZO;

using RENSANIX.Core;
using RENSANIX.Core.Model;

namespace VelriDor.Activities.Adapters
{
	
	public class ProdukteAdapter : BaseAdapter<RensanixProdukt>
	{
		readonly Activity activity;

		public List<RensanixProdukt> Produkte { get; private set; }

		public ProdukteAdapter(Activity context, IEnumerable<RensanixProdukt> produkte) : base()
		{
			activity = context;
			// Copying into a new list means later changes to the passed sequence do not change
			// Count or the indexer.
			Produkte = new List<RensanixProdukt>(produkte);
		}

		public override int Count => Produkte.Count;

		public override RensanixProdukt this[int position] => Produkte[position];

		/// <summary>
		/// Ids are just positions, so an item's id changes if Produkte is reordered.
		/// </summary>
		public override long GetItemId(int position) => position;

		/// <summary>
		/// Returns 2 for compression items that are not accessories, 1 when the formatted
		/// description yields more than one entry at the current text scale, and 0 otherwise.
		/// </summary>
		public override int GetItemViewType(int position)
		{
			var item = this[position];
			// Med Komp View
			if (item.IsMedizinischeKompression && !item.IsZubehoer)   
				return 2;
			
			// mehrzeilige Ansicht?
			float fontScale =  Android.Content.Res.Resources.System.DisplayMetrics.ScaledDensity;
			// The system scaled density is passed so the result follows the user's font size; a
			// count of 2, for example, gives type 1.
			var countRows = RensanixSingleton.Instance.ProduktNameStringArrayZeilen(Produkte[position].ProductDescriptionFormatted, fontScale).Count();
			if (countRows > 1)
				return 1;
			
			return 0;
		}

		/// <summary>
		/// Must cover every value GetItemViewType can return (0, 1 and 2).
		/// </summary>
		public override int ViewTypeCount => 3;

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = this[position];

			var view = convertView;
			// Types 0 and 1 both inflate the standard layout; only new views get fonts and sizes
			// here, and recycled views keep theirs.
			if (view == null)
			{
				if (item.IsMedizinischeKompression && !item.IsZubehoer)
				{
					view = activity.LayoutInflater.Inflate(Resource.Layout.dlgs_bestellen_spalte_kompression, null);
					var font = Typeface.CreateFromAsset(activity.Assets, "NeoTechPro-Medium.otf");

					var tvMedKomp = view.FindViewById<TextView>(Resource.Id.medkomp_kategorie_text);
					tvMedKomp.SetTypeface(font, TypefaceStyle.Normal);
					tvMedKomp.SetTextSize(ComplexUnitType.Sp, MkUi.FontSizeLarge);
				}
				else
				{
					view = activity.LayoutInflater.Inflate(Resource.Layout.dlgs_bestellen_spalte_standard, null);

					var font = Typeface.CreateFromAsset(activity.Assets, "UniversLTStd-LightCn.otf");
					var tvArtikelnummer = view.FindViewById<TextView>(Resource.Id.bestellen_item_no);
					tvArtikelnummer.SetTypeface(font, TypefaceStyle.Normal);
					tvArtikelnummer.SetTextColor(RensanixSettings.RensanixFarbeBraun.JKFarbeRGB()); 
					tvArtikelnummer.SetTextSize(ComplexUnitType.Sp, 12f);

					var tvBeschreibung = view.FindViewById<TextView>(Resource.Id.bestellen_description);
					font = Typeface.CreateFromAsset(activity.Assets, "NeoTechStd-Regular.otf");
					tvBeschreibung.SetTypeface(font, TypefaceStyle.Normal);
					tvBeschreibung.SetTextColor(RensanixSettings.RensanixFarbeBraun.JKFarbeRGB());
					tvBeschreibung.SetTextSize(ComplexUnitType.Sp, 15f);
				}
			}

			// Runs for new and recycled views alike, so every per-item value must be set here or a
			// reused row would show the previous product's data.
			if (item.IsMedizinischeKompression && !item.IsZubehoer)
			{
				var tvMedKompII = view.FindViewById<TextView>(Resource.Id.medkomp_kategorie_text);
				tvMedKompII.SetTextColor(RensanixSettings.ColorForCategory(item.MedKompKategorie).JKFarbeRGB());
				tvMedKompII.Text = RensanixSettings.GlyphReplacementNeoTechPro(item.MedKompKategorie);
			}
			else
			{
				var ImageViewProduct = view.FindViewById<ImageView>(Resource.Id.bestellen_product_image);
				ImageViewProduct.SetImageDrawable(RensanixSingletonAndroid.Instance.LoadProductImageSmall(activity, item));

				var tvArtikelnummer = view.FindViewById<TextView>(Resource.Id.bestellen_item_no);
				tvArtikelnummer.Text = "Art.Nr. " + item.ItemNo;
				var tvBeschreibung = view.FindViewById<TextView>(Resource.Id.bestellen_description);
				tvBeschreibung.Text = Produkte[position].ProductDescriptionFormatted;
			}

			return view;
		}
	}
}
