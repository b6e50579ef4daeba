/*
 * Drives the four action buttons of a product screen: favourite, online shop, documents and films.
 * SetupButtonLeiste attaches the click handlers to the activity's buttons. RefreshButtonVisibility
 * sets the favourite icon and shows or hides the other three buttons for the current product. Both
 * learn which product that is from ProductPresent, which reads the selection kept in
 * RensanixSingleton. Because handlers are added with +=, SetupButtonLeiste should run once per
 * activity, while RefreshButtonVisibility can be awaited whenever the selection changes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

using Android.Content;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;

using Java.Interop;

using Plugin.Share;
using Plugin.Settings;
using Plugin.Messaging;
using Plugin.Geolocator;

using RENSANIX.Core;
using RENSANIX.Core.Model;
using MimeNia;

using SOLLAZO;
using Android.Runtime;

namespace VelriDor.Activities
{
    public class ProductButtonLeiste
    {
        /// <summary>
        /// Awaits each repository and media lookup in turn, so the buttons are updated one after
        /// another as each lookup finishes.
        /// </summary>
        public async Task RefreshButtonVisibility(Activity activity)
        {
            RensanixProdukt product = ProductPresent();

            // Button Favorit
            ImageButton buttonFavorit = (ImageButton)activity.FindViewById(Resource.Id.buttonFavorit);
            if (product != null)
            {
                // The favourite state is read from the repository by ItemNo rather than from the
                // selected object; when there is no product, the icon is left as it is.
                RensanixProdukt prodToChange = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProduktByItemNo(product.ItemNo);
                if (prodToChange != null && prodToChange.Favorit)
                {
                    buttonFavorit.SetImageResource(Resource.Drawable.iconFavMarkiert);
                }
                else
                {
                    buttonFavorit.SetImageResource(Resource.Drawable.iconFavNichtMarkiert);
                }
            }

            // Button Shop
            ImageButton buttonShopping = (ImageButton)activity.FindViewById(Resource.Id.buttonShopping);
            // The null-conditional makes a missing product count as an empty link, which hides the
            // shop button.
            if (String.IsNullOrEmpty(product?.OnlineShopLink))
            {
                buttonShopping.Visibility = ViewStates.Gone;
            }
            else
            {
                buttonShopping.Visibility = ViewStates.Visible;
            }

            // Button Dokument
            ImageButton buttonDokument = (ImageButton)activity.FindViewById(Resource.Id.buttonDokument);
            bool buttonDokumentVisible = true;

            if (product == null)
            {
                buttonDokumentVisible = false;
            }
            else
            {
                // Dokumente holen
                List<RensanixProductPicturePath> pdfs = await RensanixSingleton.Instance.GetItemListOfType(new List<RensanixProdukt>() { product }, "PDF");
                if (pdfs == null || pdfs.Count == 0)
                {
                    buttonDokumentVisible = false;
                }
            }

            if (buttonDokumentVisible)
            {
                buttonDokument.Visibility = ViewStates.Visible;
            }
            else
            {
                buttonDokument.Visibility = ViewStates.Gone;
            }

            // Button Film
            ImageButton buttonFilm = (ImageButton)activity.FindViewById(Resource.Id.buttonFilm);
            bool buttonFilmVisible = true;

            if (product == null)
            {
                buttonFilmVisible = false;
            }
            else
            {
                // Filme holen
                List<RensanixProductPicturePath> filme = await RensanixSingleton.Instance.GetItemListOfType(new List<RensanixProdukt>() { product }, "FILMLINK");
                if (filme == null || filme.Count == 0)
                {
                    buttonFilmVisible = false;
                }
            }

            if (buttonFilmVisible)
            {
                buttonFilm.Visibility = ViewStates.Visible;
            }
            else
            {
                buttonFilm.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Only attaches handlers and sets neither icons nor visibility, so RefreshButtonVisibility
        /// is needed for the initial state.
        /// </summary>
        public void SetupButtonLeiste(Activity activity)
        {
            // Button Favorit
            ImageButton buttonFavorit = (ImageButton)activity.FindViewById(Resource.Id.buttonFavorit);
            buttonFavorit.Click += async (sender, e) =>
            {
                ImageButton buttonFavorit2 = (ImageButton)sender;
                RensanixProdukt product = ProductPresent();

                if (product == null)
                {
                    return;
                }

                // Reloading by ItemNo bases the toggle on the stored Favorit flag;
                // FavoritHinzufuegen or FavoritEntfernen is awaited before the icon changes, so
                // the icon shows the state after the call.
                product = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProduktByItemNo(product.ItemNo);

                if (product == null)
                {
                    return;
                }

                if (!product.Favorit)
                {
                    await RensanixSingleton.Instance.FavoritHinzufuegen(product);
                    buttonFavorit2.SetImageResource(Resource.Drawable.iconFavMarkiert);
                }
                else
                {
                    await RensanixSingleton.Instance.FavoritEntfernen(product);
                    buttonFavorit2.SetImageResource(Resource.Drawable.iconFavNichtMarkiert);
                }
            };

            ImageButton buttonShopping = (ImageButton)activity.FindViewById(Resource.Id.buttonShopping);
            buttonShopping.Click += (sender, e) =>
            {
                ImageButton btnShopping = (ImageButton)sender;
                RensanixProdukt product = ProductPresent();

                // If the link has disappeared since the last refresh, the click hides the button
                // instead of opening anything.
                if (String.IsNullOrEmpty(product?.OnlineShopLink))
                {
                    btnShopping.Visibility = ViewStates.Gone;
                    return;
                }

                JKInternet.OpenUrlInExternalBrowser(activity, product.OnlineShopLink);
            };

            ImageButton buttonDokument = (ImageButton)activity.FindViewById(Resource.Id.buttonDokument);
            buttonDokument.Click += async (sender, e) =>
            {
                ImageButton btnDoc = (ImageButton)sender;

                RensanixProdukt product = ProductPresent();

                if (product == null)
                {
                    btnDoc.Visibility = ViewStates.Gone;
                    return;
                }

                // Dokumente holen
                List<RensanixProductPicturePath> pdfs = await RensanixSingleton.Instance.GetItemListOfType(new List<RensanixProdukt>() { product }, "PDF");
                if (pdfs == null || pdfs.Count == 0)
                {
                    btnDoc.Visibility = ViewStates.Gone;
                    return;
                }

                // This projection is lazy: ToArray enumerates it for the dialog and Count
                // enumerates it again in the guard, both over the same pdfs list, so dialog
                // indexes line up with pdfs.
                var pdfDescriptions = pdfs.Select(x => x.FileDescription);

                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(activity);
                alert.SetTitle("Dokument anfordern");
                alert.SetCancelable(true);
                alert.SetItems(pdfDescriptions.ToArray(), (s1, e1) =>
                {
                    if (e1.Which >= pdfDescriptions.Count())
                    {
                        return;
                    }
                    // A document URL is the server base plus "Dokumente/" plus the file name; for
                    // example, tapping the second of two entries opens pdfs[1].FileName under that
                    // path.
                    CrossShare.Current.OpenBrowser(RensanixSettings.RensanixHTTPServer + "Dokumente/" + pdfs[e1.Which].FileName, null);
                });
                alert.SetNegativeButton("Abbrechen", (s1, e1) =>
                {

                });
                alert.Create().Show();

            };


            ImageButton buttonFilm = (ImageButton)activity.FindViewById(Resource.Id.buttonFilm);
            buttonFilm.Click += async (sender, e) =>
            {
                ImageButton btnMovie = (ImageButton)sender;

                RensanixProdukt product = ProductPresent();

                if (product == null)
                {
                    btnMovie.Visibility = ViewStates.Gone;
                    return;
                }

                // Filme holen
                List<RensanixProductPicturePath> filme = await RensanixSingleton.Instance.GetItemListOfType(new List<RensanixProdukt>() { product }, "FILMLINK");
                if (filme == null || filme.Count == 0)
                {
                    btnMovie.Visibility = ViewStates.Gone;
                    return;
                }
                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(activity);
                alert.SetTitle("Film");
                // Unlike documents, a film's FileName goes to OpenBrowser unchanged, without the
                // server prefix, and the tapped index is checked against the list bounds before
                // use.
                alert.SetItems(filme.Select(x => x.FileDescription).ToArray(), (s1, e1) =>
                {
                    if (e1.Which >= filme.Select(x => x.FileDescription).Count())
                    {
                        return;
                    }
                    if (e1.Which >= 0 && e1.Which < filme.Count)
                    {
                        CrossShare.Current.OpenBrowser(filme[e1.Which].FileName, null);
                    }
                });
                alert.SetNegativeButton("Abbrechen", (s1, e1) =>
                {

                });
                alert.Create().Show();
            };
        }

        /// <summary>
        /// Returns the product the buttons act on. Outside compression mode it is SelectedProdukt
        /// or null. In compression mode it is null if SelectedProduktMedKomp is unset; otherwise
        /// SelectedProdukt wins when set. For example, with both P and M selected in compression
        /// mode, P is returned.
        /// </summary>
        RensanixProdukt ProductPresent()
        {
            if (RensanixSingleton.Instance.SelectedProdukt == null && !RensanixSingleton.Instance.BereichMedizinischeKompression)
            {
                return null;
            }

            if (RensanixSingleton.Instance.SelectedProduktMedKomp == null && RensanixSingleton.Instance.BereichMedizinischeKompression)
            {
                return null;
            }

            // Only reached with a selection for the current mode; a null SelectedProdukt here
            // implies compression mode, so SelectedProduktMedKomp is known to be set.
            if (RensanixSingleton.Instance.SelectedProdukt == null)
            {
                return RensanixSingleton.Instance.SelectedProduktMedKomp.FirstProduct;
            }

            return RensanixSingleton.Instance.SelectedProdukt;
        }
    }
}
