/*
 * A list screen whose adapter is rebuilt from RensanixKonsole's current log lines each time the
 * screen resumes and right after a clear. The send button mails the log as one text, built by
 * passing Environment.NewLine to KonsolenLogToString. OnCreate wires both buttons once and
 * registers the screen in RensanixSingletonAndroid's list of active screens.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Plugin.Messaging;
using RENSANIX.Core;
using VelriDor.Activities.Adapters;

namespace VelriDor.Activities
{
    /// <summary>
    /// Hidden log console, opened by the tap code on the contact page: the log lines of
    /// RensanixKonsole, which can be cleared or sent by mail.
    /// </summary>
    [Activity(Label = "RENSANIX", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class BortkonsoleActivity : RootActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Bortkonsole);
            // Adds this screen to the shared list of active screens, as the other screens here do
            // after SetContentView.
            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);

            FindViewById<Button>(Resource.Id.button_konsole_loeschen).Click += (sender, e) =>
            {
                RensanixKonsole.Instance.RensanixLogMessagesLoeschen();
                // Rebuilds the adapter at once, so the list shows the cleared log now rather than
                // at the next resume.
                ZeigeLog();
            };
            FindViewById<Button>(Resource.Id.button_konsole_senden).Click += (sender, e) =>
            {
                var email = new EmailMessageBuilder()
                    .Subject("Rensanix Konsole")
                    .Body(RensanixKonsole.Instance.KonsolenLogToString(Environment.NewLine))
                    .Build();
                CrossMessaging.Current.EmailMessenger.SendEmail(email);
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Refreshing on each resume picks up lines logged while the screen was in the
            // background, for example after coming back from the mail app.
            ZeigeLog();
        }

        void ZeigeLog()
        {
            FindViewById<ListView>(Resource.Id.list_view_konsole).Adapter = new RensanixKonsoleAdapter(this, RensanixKonsole.Instance.RensanixLogMessages);
        }
    }
}
