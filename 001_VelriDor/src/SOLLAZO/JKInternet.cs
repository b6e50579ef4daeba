using System;
using Android.Graphics;
using Android.Content;
using Android.Views;
using Android.App;
using Android.Runtime;
using Android.OS;
using Android.Widget;
using Android.Net;

namespace SOLLAZO
{
    public class JKInternet
    {
        public static void OpenUrlInExternalBrowser(Context context, string stringUrl)
        {
            if (string.IsNullOrEmpty(stringUrl))
            {
                return;
            }

            if (context == null)
            {
                return;
            }

            if (!stringUrl.StartsWith("http://") && !stringUrl.StartsWith("https://"))
            {
                stringUrl = "http://" + stringUrl;
            }

            Android.Net.Uri uri = Android.Net.Uri.Parse(stringUrl);
            Intent intent = new Intent(Intent.ActionView, uri);
            context.StartActivity(intent);

        }
        public static void OpenPdfInExternalBrowser(Context context, string stringUrl)
        {
            Android.Net.Uri uri = Android.Net.Uri.Parse(stringUrl);
            Intent intent = new Intent(Intent.ActionView, uri);
            intent.SetDataAndType(uri, "application/pdf");
            // When no app can handle the intent, StartActivity throws, and the message is shown in
            // a dialog instead.
            try
            {
                context.StartActivity(intent);
            }
            catch (Exception Ex)
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(context);
                builder.SetMessage(Ex.Message);
                builder.SetTitle("Fehler");
                builder.SetPositiveButton("Abbrechen", delegate
                {

                });

                builder.Show();
            }

        }
    }
}
