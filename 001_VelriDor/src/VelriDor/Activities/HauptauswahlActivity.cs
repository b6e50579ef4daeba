using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Plugin.Settings;
using RENSANIX.Core;

namespace VelriDor.Activities
{
    /// <summary>
    /// Start screen ("Bereichsauswahl"): sets up the app, sends a user without privacy consent to
    /// the contact page, and offers the two product areas.
    /// </summary>
    [Activity(Label = "RENSANIX", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask)]
    public class HauptauswahlActivity : RootActivity
    {
        RensanixActionBar _rensanixActionbar;
        private RensanixActionBar BActionBar => _rensanixActionbar ?? (_rensanixActionbar = new RensanixActionBar(this, 1));

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RensanixSingletonAndroid.Instance.AppInit(this);
            SetContentView(Resource.Layout.Hauptauswahl);
            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);

            // As the navigation dialog of the action bar does: the area flag is set before the
            // next screen starts.
            FindViewById<Button>(Resource.Id.button_bandagen_orthesen).Click += (sender, e) =>
            {
                RensanixSingleton.Instance.BereichMedizinischeKompression = false;
                StartActivity(typeof(HauptschirmActivity));
            };
            FindViewById<Button>(Resource.Id.button_medizinische_kompression).Click += (sender, e) =>
            {
                RensanixSingleton.Instance.BereichMedizinischeKompression = true;
                StartActivity(typeof(HauptauswahlMedizinischeKompressionActivity));
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            BActionBar.ResetActionBarSelectState();
            if (!CrossSettings.Current.GetValueOrDefault("DsgvoAcceptedKey", false))
                StartActivity(typeof(KontaktActivity));
        }
    }
}
