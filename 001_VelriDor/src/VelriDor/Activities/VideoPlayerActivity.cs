using System;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Media;
using Android.Content;
using RENSANIX.Core;

namespace VelriDor.Activities
{
    /// <summary>
    /// Plays the video whose address comes in the "videoUrlString" extra, with the standard Android
    /// media controls.
    /// </summary>
    [Activity(Label = "RENSANIX", LaunchMode = Android.Content.PM.LaunchMode.SingleInstance, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class VideoPlayerActivity : RootActivity
    {
        VideoView videoView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_videoplayer);

            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);
            videoView = (VideoView)FindViewById(Resource.Id.myVideoView);

            MediaController mediaController = new MediaController(this);
            videoView.SetMediaController(mediaController);
            }

        /// <summary>
        /// The activity is SingleInstance: a new start comes here, and its intent replaces the first
        /// one, so OnResume plays the video asked for now.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            Intent = intent;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Read on each resume, from the latest start intent. Without a URL, nothing is played.
            string videoUrl = Intent.GetStringExtra("videoUrlString");
            if (!string.IsNullOrEmpty(videoUrl))
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse(videoUrl);
                videoView.SetVideoURI(uri);
                // Playback restarts whenever the screen resumes.
                videoView.Start();
            }
        }
    }
}
