/*
 * Drives a custom action bar shared by the app's screens: a navigation button, a product button,
 * and two pop-up submenus (search and "more") whose buttons open other activities. The integer
 * mode passed in by the hosting screen decides which bar button stays highlighted and which menu
 * entries do nothing because their page is already open. ZeigeMenuWeitere and ZeigeMenuSuche open
 * and close the two submenus; opening one closes the other, and each close repaints the highlight
 * through ResetActionBarSelectState. Every navigation first passes DsgvoAccepted, which blocks it
 * with a dialog until the stored privacy consent flag is set.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using VelriDor.Activities;
using Plugin.CurrentActivity;
using System.Collections.Generic;

namespace VelriDor
{
  /// <summary>
  /// Holds no state beyond the hosting activity and its mode, so each screen builds its own
  /// instance after its layout, with all action bar views, has been set.
  /// </summary>
  public class RensanixActionBar
  {
    /// <summary>
    /// Modes of the dealer screens: the dealer search is mode 3 of the search menu, the dealer
    /// screens mode 6 of the "more" menu.
    /// </summary>
    public enum RensanixMenuType
    {
      Home = 3,
      Standort = 6
    }

    /// <summary>
    /// The compression page is a product page, like the product list (mode 2).
    /// </summary>
    public static class ActionBarPosition
    {
      public const int MedizinischeKompression = 2;
    }

    private Activity _activity;
    /// <summary>
    /// Mode of the hosting screen; see RensanixMenu and the comments on the nested types for some
    /// of its values.
    /// </summary>
    private int _mode;

    /// <summary>
    /// Paints all three bar buttons grey, then marks the one that belongs to the current mode.
    /// Because both submenu close paths call this, closing a menu on a "more" screen leaves the
    /// menu button marked.
    /// </summary>
    public void ResetActionBarSelectState()
    {
      _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_nav_button).SetBackgroundColor(VelriDorSettings.RensanixGrey);
      _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_search_button).SetBackgroundColor(VelriDorSettings.RensanixGrey);
      _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_btn_menu).SetBackgroundColor(VelriDorSettings.RensanixGrey);

      // Modes 1 and 2 mark the navigation button, modes 3, 4 and 9 the search button, and modes 5
      // to 8 the menu button. Any other mode, such as 0, leaves all three grey.
      switch (_mode)
      {
        case 1:
          _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_nav_button).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
          return;
        case 2:
          _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_nav_button).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
          return;
        case 3:
          _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_search_button).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
          return;
        case 4:
          _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_search_button).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
          return;
        case 5:
          _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_btn_menu).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
          return;
        case 6:
          _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_btn_menu).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
          return;
        case 7:
          _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_btn_menu).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
          return;
        case 8:
          _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_btn_menu).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
          return;
        case 9:
          _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_search_button).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
          return;
      }
    }

    /// <summary>
    /// Every view is looked up with FindViewById and then used directly, so the activity's content
    /// view must already contain the action bar layout before this runs.
    /// </summary>
    public RensanixActionBar(Activity activity, int mode)
    {
      _activity = activity;
      _mode = mode;
      // Both submenus start hidden. Each close that actually hides a menu repaints the highlight,
      // and the explicit reset afterward covers the case where both were already hidden.
      ZeigeMenuWeitere(0);
      ZeigeMenuSuche(0);
      ResetActionBarSelectState();

      // One typeface is loaded from the app assets and applied to the text buttons of both
      // submenus.
      var typeface = Typeface.CreateFromAsset(_activity.Assets, "NeoTechStd-Regular.otf");

      var rensanix_actionbar_btn_favoriten = (_activity.FindViewById(Resource.Id.rensanix_actionbar_btn_favoriten) as Button);
      rensanix_actionbar_btn_favoriten.SetTypeface(typeface, TypefaceStyle.Normal);
      rensanix_actionbar_btn_favoriten.SetTextColor(Android.Graphics.Color.Black);

      var rensanix_actionbar_btn_haendler = (_activity.FindViewById(Resource.Id.rensanix_actionbar_btn_haendler) as Button);
      rensanix_actionbar_btn_haendler.SetTypeface(typeface, TypefaceStyle.Normal);
      rensanix_actionbar_btn_haendler.SetTextColor(Android.Graphics.Color.Black);

      var rensanix_actionbar_btn_hotline_pratikunden = (_activity.FindViewById(Resource.Id.rensanix_actionbar_btn_hotline_pratikunden) as Button);
      rensanix_actionbar_btn_hotline_pratikunden.SetTypeface(typeface, TypefaceStyle.Normal);
      rensanix_actionbar_btn_hotline_pratikunden.SetTextColor(Android.Graphics.Color.Black);

      var rensanix_actionbar_btn_haendlersuche = (_activity.FindViewById(Resource.Id.rensanix_actionbar_btn_haendlersuche) as Button);
      rensanix_actionbar_btn_haendlersuche.SetTypeface(typeface, TypefaceStyle.Normal);
      rensanix_actionbar_btn_haendlersuche.SetTextColor(Android.Graphics.Color.Black);

      var rensanix_actionbar_btn_produktsuche = (_activity.FindViewById(Resource.Id.rensanix_actionbar_btn_produktsuche) as Button);
      rensanix_actionbar_btn_produktsuche.SetTypeface(typeface, TypefaceStyle.Normal);
      rensanix_actionbar_btn_produktsuche.SetTextColor(Android.Graphics.Color.Black);

      // Opens a dialog with three top-level areas. Each choice resets the app to a fresh start of
      // that area.
      _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_navigation_button).Click += delegate
      {
        if (!DsgvoAccepted())
          return;

        ZeigeMenuSuche(0);
        ZeigeMenuWeitere(0);

        var builder = new AlertDialog.Builder(_activity);
        builder.SetTitle("Navigation");
        builder.SetItems(new string[] {"Bereichsauswahl", "Bandagen und Orthesen", "Medizinische Kompressionsstrümpfe" }, (sender, e) =>
        {
          switch (e.Which)
          {
            default:
              break;

            case 0:
              // All activities tracked in ActiveActivities are finished and the list is emptied,
              // so the chosen area starts without earlier screens behind it on the back stack.
              foreach (Android.App.Activity act in RENSANIX.Core.RensanixSingletonAndroid.Instance.ActiveActivities)
              {
                act?.Finish();
              }
              RENSANIX.Core.RensanixSingletonAndroid.Instance.ActiveActivities.Clear();
              // Clearing the category and indication makes the next screens start without a
              // selection. The product button below then falls back to its default category.
              RENSANIX.Core.RensanixSingleton.Instance.AktiveKategorie = string.Empty;
              RENSANIX.Core.RensanixSingleton.Instance.AktiveIndikation = string.Empty;
              _activity.StartActivity(typeof(HauptauswahlActivity));
              break;

            case 1:
              foreach (Android.App.Activity act in RENSANIX.Core.RensanixSingletonAndroid.Instance.ActiveActivities)
              {
                act?.Finish();
              }
              RENSANIX.Core.RensanixSingletonAndroid.Instance.ActiveActivities.Clear();
              RENSANIX.Core.RensanixSingleton.Instance.AktiveKategorie = string.Empty;
              RENSANIX.Core.RensanixSingleton.Instance.AktiveIndikation = string.Empty;
              // This flag selects the area for the whole app. The product button, the "alle
              // Indikationen" entry and the image slider height in ViewPagerControl all read it.
              // Choice 0 leaves it unchanged.
              RENSANIX.Core.RensanixSingleton.Instance.BereichMedizinischeKompression = false;
              _activity.StartActivity(typeof(HauptschirmActivity));
              break;

            case 2:
              foreach (Android.App.Activity act in RENSANIX.Core.RensanixSingletonAndroid.Instance.ActiveActivities)
              {
                act?.Finish();
              }
              RENSANIX.Core.RensanixSingletonAndroid.Instance.ActiveActivities.Clear();
              RENSANIX.Core.RensanixSingleton.Instance.AktiveKategorie = string.Empty;
              RENSANIX.Core.RensanixSingleton.Instance.AktiveIndikation = string.Empty;
              RENSANIX.Core.RensanixSingleton.Instance.BereichMedizinischeKompression = true;
              _activity.StartActivity(typeof(HauptauswahlMedizinischeKompressionActivity));
              break;
          }
        });

        builder.SetNegativeButton("Abbrechen", (sender, e) =>
        {
          // Nothing todo!
        });
        var dialog = builder.Create();
        dialog.Show();
      };

      // The product button opens the product area of the active branch. In mode 2 the user is
      // already on a product page, so the click is ignored before anything else happens, and the
      // menus stay as they are.
      _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_nav_button).Click += delegate
      {
        if (_mode == 2)
          return;

        ZeigeMenuSuche(0);
        ZeigeMenuWeitere(0);
        #region DSGVO
        if (!DsgvoAccepted())
          return;
        #endregion DSGVO

        // With no category chosen, for example right after the navigation dialog cleared it, the
        // product list opens on "Hals | Schulter".
        if (RENSANIX.Core.RensanixSingleton.Instance.AktiveKategorie == null || RENSANIX.Core.RensanixSingleton.Instance.AktiveKategorie == "")
          RENSANIX.Core.RensanixSingleton.Instance.AktiveKategorie = "Hals | Schulter";

        // In the compression branch, the compression selection screen opens instead of the product
        // list.
        if (RENSANIX.Core.RensanixSingleton.Instance.BereichMedizinischeKompression)
        {
          var nextScreenMK = new Intent(_activity, typeof(HauptauswahlMedizinischeKompressionActivity));
          _activity.StartActivity(nextScreenMK);
          return;
        }

        var nextScreen = new Intent(_activity, typeof(ProduktlisteActivity));
        _activity.StartActivity(nextScreen);
      };


      // Mode 2 toggles the menu. If the search menu opens, ZeigeMenuSuche closes the "more" menu
      // itself.
      _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_search_button).Click += delegate
      {
        ZeigeMenuSuche(2);
      };

      _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_btn_menu).Click += delegate
      {
        ZeigeMenuWeitere(2);
      };

      // Each submenu entry first closes its menu, even when the click is then ignored because the
      // mode shows that page is already open (3 for the dealer search, 4 for the product search).
      _activity.FindViewById<Button>(Resource.Id.rensanix_actionbar_btn_haendlersuche).Click += delegate
      {
        ZeigeMenuSuche(0);
        if (_mode == 3)
          return; // Seite bereits aktiv

        if (!DsgvoAccepted())
          return;

        var nextScreen = new Intent(_activity, typeof(HaendlersucheActivity));
        _activity.StartActivity(nextScreen);
      };
      _activity.FindViewById<Button>(Resource.Id.rensanix_actionbar_btn_produktsuche).Click += delegate
      {
        ZeigeMenuSuche(0);

        if (_mode == 4)
          return;  // Seite bereits aktiv

        ZeigeMenuSuche(0);

        if (!DsgvoAccepted())
          return;
        var nextScreen = new Intent(_activity, typeof(ProduktsucheActivity));
        _activity.StartActivity(nextScreen);
      };
      _activity.FindViewById<Button>(Resource.Id.rensanix_actionbar_btn_indikationsuche).Click += delegate
      {
        ZeigeMenuSuche(0);

        // The indication search compares against RensanixMenu.Indikationssuche, which is mode 9,
        // the same mode that ResetActionBarSelectState treats as a search-button screen.
        if (_mode == RensanixMenu.Indikationssuche)
          return;  // Seite bereits aktiv

        ZeigeMenuSuche(0);

        if (!DsgvoAccepted())
          return;
        var nextScreen = new Intent(_activity, typeof(IndikationensucheActivity));
        _activity.StartActivity(nextScreen);
      };

      _activity.FindViewById<Button>(Resource.Id.rensanix_actionbar_btn_favoriten).Click += delegate
      {
        // Favorites, dealers and contact check no mode, so choosing them from their own screen
        // starts another copy of that screen.
        ZeigeMenuWeitere(0);

        if (!DsgvoAccepted())
          return;
        var nextScreen = new Intent(_activity, typeof(FavoritenActivity));
        _activity.StartActivity(nextScreen);
      };

      _activity.FindViewById<Button>(Resource.Id.rensanix_actionbar_btn_haendler).Click += delegate
      {
        ZeigeMenuWeitere(0);
        if (!DsgvoAccepted())
          return;
        var nextScreen = new Intent(_activity, typeof(HaendlerActivity));
        _activity.StartActivity(nextScreen);
      };

      _activity.FindViewById<Button>(Resource.Id.rensanix_actionbar_btn_hotline_pratikunden).Click += delegate
      {
        ZeigeMenuWeitere(0);
        if (!DsgvoAccepted())
          return;
        var nextScreen = new Intent(_activity, typeof(KontaktActivity));
        _activity.StartActivity(nextScreen);
      };
      _activity.FindViewById<Button>(Resource.Id.rensanix_actionbar_btn_alle_indikationen).Click += delegate
      {
        ZeigeMenuWeitere(0);
        if (!DsgvoAccepted())
          return;
        // The same entry leads to the indication search in the compression branch and to the
        // indication list otherwise.
        var nextScreen = RENSANIX.Core.RensanixSingleton.Instance.BereichMedizinischeKompression ? new Intent(_activity, typeof(IndikationensucheActivity)) : new Intent(_activity, typeof(IndikationenActivity));
        _activity.StartActivity(nextScreen);
      };
    }

    /// <summary>
    /// modus = 0 -> Menü ausblenden
    /// modus = 1 -> Menü anzeigen
    /// modus = 2 -> Menü umschalten (an aus)
    /// </summary>
    /// <param name="modus"></param>
    public int ZeigeMenuWeitere(int modus)
    {
      // Returns 1 when this call made the menu visible, 0 when it hid it, and -1 when nothing
      // changed. For example, modus 0 on a menu that is already hidden returns -1.
      var returnCode = -1;
      var rensanix_actionbar_untermenu_menu = _activity.FindViewById(Resource.Id.rensanix_actionbar_untermenu_menu) as RelativeLayout;

      // Hiding also greys the menu button and then reapplies the mode highlight, so on modes 5 to
      // 8 the button ends up marked again.
      if (modus == 0 && rensanix_actionbar_untermenu_menu.Visibility != ViewStates.Invisible)
      {
        rensanix_actionbar_untermenu_menu.Visibility = ViewStates.Invisible;

        returnCode = 0;

        _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_btn_menu).SetBackgroundColor(VelriDorSettings.RensanixGrey);

        ResetActionBarSelectState();
      }
     
      // Showing does not repaint the other buttons; the close of the search menu further down
      // takes care of that.
      if (modus == 1 && rensanix_actionbar_untermenu_menu.Visibility != ViewStates.Visible)
      {
        rensanix_actionbar_untermenu_menu.Visibility = ViewStates.Visible;

        returnCode = 1;

        _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_btn_menu).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
      }

      // Only the exact state Invisible counts as closed when toggling, so a menu in any other
      // hidden state would be switched to Invisible on the first toggle.
      if (modus == 2)
      {
        if (rensanix_actionbar_untermenu_menu.Visibility == ViewStates.Invisible)
        {
          rensanix_actionbar_untermenu_menu.Visibility = ViewStates.Visible;
          returnCode = 1;

          _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_btn_menu).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
        }
        else
        {
          rensanix_actionbar_untermenu_menu.Visibility = ViewStates.Invisible;
          returnCode = 0;
          _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_btn_menu).SetBackgroundColor(VelriDorSettings.RensanixGrey);
          ResetActionBarSelectState();
        }
      }

      // The two menu methods call each other only with modus 0. A modus 0 call never returns 1, so
      // this cross call cannot bounce back and recurse.
      if (returnCode == 1)
      {
        ZeigeMenuSuche(0); // Hau anderes Menü zu
        // Closing the other menu repaints the select state; the open menu keeps its button marked.
        _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_btn_menu).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
      }

      return returnCode;
    }

    /// <summary>
    /// modus = 0 -> Menü ausblenden
    /// modus = 1 -> Menü anzeigen
    /// modus = 2 -> Menü umschalten (an aus)
    /// </summary>
    /// <param name="modus"></param>
    public int ZeigeMenuSuche(int modus)
    {
      // Works like ZeigeMenuWeitere, but for the search menu and the search button, with the same
      // return codes of 1, 0 and -1.
      var returnCode = -1;
      var rensanix_actionbar_search_menu = _activity.FindViewById(Resource.Id.rensanix_actionbar_search_menu) as RelativeLayout;

      if (modus == 0 && rensanix_actionbar_search_menu.Visibility != ViewStates.Invisible)
      {
        rensanix_actionbar_search_menu.Visibility = ViewStates.Invisible;

        returnCode = 0;

        _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_search_button).SetBackgroundColor(VelriDorSettings.RensanixGrey);

        ResetActionBarSelectState();
      }
     
      if (modus == 1 && rensanix_actionbar_search_menu.Visibility != ViewStates.Visible)
      {
        rensanix_actionbar_search_menu.Visibility = ViewStates.Visible;

        returnCode = 1;

        _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_search_button).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
      }

      if (modus == 2)
      {
        if (rensanix_actionbar_search_menu.Visibility == ViewStates.Invisible)
        {
          rensanix_actionbar_search_menu.Visibility = ViewStates.Visible;
          returnCode = 1;

          _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_search_button).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
        }
        else
        {
          rensanix_actionbar_search_menu.Visibility = ViewStates.Invisible;
          returnCode = 0;
          _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_search_button).SetBackgroundColor(VelriDorSettings.RensanixGrey);
          ResetActionBarSelectState();
        }
      }

      // Opening the search menu closes the "more" menu. The repaint from that close would
      // otherwise clear the search button's mark on screens whose mode does not mark it.
      if (returnCode == 1)
      {
        ZeigeMenuWeitere(0); // Anders Menü zu
        // Closing the other menu repaints the select state; the open menu keeps its button marked.
        _activity.FindViewById<ImageButton>(Resource.Id.rensanix_actionbar_search_button).SetBackgroundColor(VelriDorSettings.RensanixGreySelected);
      }

      return returnCode;
    }
    /// <summary>
    /// Returns true only when the stored setting "DsgvoAcceptedKey" is true, and a missing key
    /// counts as false. Otherwise it shows a notice and returns false, and every caller then stops
    /// its navigation; the notice's OK button does nothing else.
    /// </summary>
    private bool DsgvoAccepted()
    {
      if (Plugin.Settings.CrossSettings.Current.GetValueOrDefault<bool>("DsgvoAcceptedKey", false))
        return true;

      var builder = new AlertDialog.Builder(_activity);
      builder.SetMessage("Bitte lesen und akzeptieren Sie zuerst unsere Datenschutzbestimmungen.");
      builder.SetTitle("Hinweis");
      builder.SetPositiveButton("OK", (sender, e) =>
      {
        // Nothing todo!
      });

      var dialog = builder.Create();
      dialog.Show();
      return false;
    }
  }

  /// <summary>
  /// Action-bar modes of the body-picture screens and the indication search.
  /// </summary>
  public static class RensanixMenu
  {
    /// <summary>
    /// These values are compared against the mode passed to RensanixActionBar.
    /// ResetActionBarSelectState treats 1 as a navigation-button screen, 8 as a menu-button screen
    /// and 9 as a search-button screen.
    /// </summary>
    public const int HauptschirmActivity = 1;
    public const int IndikationenActivity = 8;
    public const int Indikationssuche = 9;
  }
}
