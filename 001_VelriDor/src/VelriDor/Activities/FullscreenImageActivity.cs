using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using MimeNia;
using RENSANIX.Core;

namespace VelriDor.Activities
{
    /// <summary>
    /// Shows the picture file named by the "imagefilename" extra, from the app's data folder, over
    /// the whole screen.
    /// </summary>
    [Activity(Label = "RENSANIX", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class FullscreenImageActivity : RootActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.FullscreenImage);
            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);

            var path = IocContainer.Resolve<FileHelper>().LocalFilepathWithBundleCheck(Intent.GetStringExtra("imagefilename"));
            if (System.IO.File.Exists(path))
                FindViewById<ImageView>(Resource.Id.image_view_fullscreen).SetImageBitmap(BitmapFactory.DecodeFile(path));
        }
    }
}
