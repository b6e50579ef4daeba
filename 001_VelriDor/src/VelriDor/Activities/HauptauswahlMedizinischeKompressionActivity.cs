using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using RENSANIX.Core;
using VelriDor.Activities.Adapters;

namespace VelriDor.Activities
{
    /// <summary>
    /// Start of the compression area: one row for each compression line. A line opens its
    /// compression page; accessories are single products and open as a product list.
    /// </summary>
    [Activity(Label = "RENSANIX", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class HauptauswahlMedizinischeKompressionActivity : RootActivity
    {
        RensanixActionBar _rensanixActionbar;
        private RensanixActionBar BActionBar => _rensanixActionbar ?? (_rensanixActionbar = new RensanixActionBar(this, 1));

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.HauptauswahlMedizinischeKompression);
            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);

            // "Alle" is the list's first entry and no line of its own.
            var linien = RensanixSettings.KategorieListe.Skip(1).ToList();
            var listView = FindViewById<ListView>(Resource.Id.list_view_linien);
            listView.Adapter = new IndikationenAdapter(this, linien);
            listView.ItemClick += (sender, e) =>
            {
                var linie = linien[e.Position];
                RensanixSingleton.Instance.AktiveKategorie = linie;
                if (linie == RensanixSettings.KategorieZubehoer)
                {
                    StartActivity(typeof(ProduktlisteActivity));
                    return;
                }
                RensanixSingleton.Instance.MedKompCategory = linie;
                StartActivity(typeof(ProductMedizinischeKompressionActivity));
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            BActionBar.ResetActionBarSelectState();
            RensanixSingleton.Instance.BereichMedizinischeKompression = true;
        }
    }
}
