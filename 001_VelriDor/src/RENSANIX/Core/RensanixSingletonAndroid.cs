/*
 * Keeps one lazily created instance that wires platform services at start-up and checks for new
 * content each time the app comes to the foreground. AppInit stores the context, installs the
 * encoder and the mobile loader factory, and initialises the repository. AppEnteringForeground
 * cancels any earlier sync source and starts a RensanixDBSync with a new one. It then compares the
 * server's change date with the stored one and either asks the user or syncs directly.
 * AppEnteringBackground cancels that source and the dialog. The image loaders resolve file paths
 * through FileHelper, and each loader has its own fallback.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using RENSANIX.Core.Model;
using MimeNia;
using SOLLAZO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace RENSANIX.Core
{
    /// <summary>
    /// Process-wide Android companion to RensanixSingleton; holds the context, the running sync's
    /// cancellation source and the update dialog.
    /// </summary>
    public class RensanixSingletonAndroid
    {

        /// <summary>
        /// Lazy creates the instance on the first read of Value, with thread-safe initialisation by
        /// default.
        /// </summary>
        private static readonly Lazy<RensanixSingletonAndroid> instance =
            new Lazy<RensanixSingletonAndroid>(() => new RensanixSingletonAndroid());

        public static RensanixSingletonAndroid Instance
        {
            get
            {
                // If the constructor throws, Lazy caches the exception and rethrows it on every
                // access. It is swallowed here, so callers get null.
                try
                {
                    return instance.Value;
                }
                catch (Exception) { }
                return null;
            }
        }

        public List<Android.App.Activity> ActiveActivities { get; internal set; } = new List<Activity>();

        /// <summary>
        /// Replaced on each foreground entry; cancelling it signals the sync that was constructed
        /// with it.
        /// </summary>
        CancellationTokenSource _cancelRensanixServerSync;
        Android.Content.Context _context;

        /// <summary>
        /// Kept so that AppEnteringBackground can cancel a dialog that is still open.
        /// </summary>
        AlertDialog _alertDialog;


        #region construction
        private RensanixSingletonAndroid()
        {
        }


        /// <summary>
        /// Must run before AppEnteringForeground, which builds its dialog from the context stored
        /// here and uses the repository initialised here.
        /// </summary>
        public void AppInit(Context context)
        {
            _context = context;
            JKTools.JKAktivePlattform = "Droid";
            JKEncoderManager.Encoder = new JKEncoder();


            JKMobileFactory.Create = () => new JKMobileLoader();

            RensanixSingleton.Instance.RensanixRepo.RensanixRepositoryInit();


        }

        /// <summary>
        /// Declared async void, so callers cannot await it, and exceptions from the awaited calls
        /// do not reach them.
        /// </summary>
        public async void AppEnteringForeground()
        {
            RensanixDBTableSettings dbsettings = await RensanixSingleton.Instance.RensanixRepo.GetRensanixDBTableSettings();

            // Cancels the previous source before replacing it, so only the sync from the latest
            // foreground entry holds a live token.
            if (_cancelRensanixServerSync != null)
                _cancelRensanixServerSync.Cancel();

            _cancelRensanixServerSync = new CancellationTokenSource();   //bricht Updates RensanixServersync ab

            RensanixDBSync dbsync = new RensanixDBSync(_cancelRensanixServerSync);      //Sync syncronisiert die Datenbanken mit Server

            DateTime appAenderungDate = await dbsync.RensanixNeueInhalteVerfuegbar();


            // Only a strictly later server date leads to the question. An equal or earlier date
            // goes straight to the sync with false.
            if (appAenderungDate > dbsettings.CurrentAppAenderung)
            {
                RensanixKonsole.Instance.Log("SOLLAZO#231# Neue Inhalte gefunden " + appAenderungDate.ToString());

                AlertDialog.Builder builder = new AlertDialog.Builder(_context);
                builder.SetMessage("Möchten Sie die neuen Inhalte jetzt laden?");
                builder.SetTitle("Neue Inhalte verfügbar");
                // Both buttons start the sync with the same date and differ only in the flag: true
                // for the first button, false for the second.
                builder.SetPositiveButton("Laden", async delegate
                {
                    await dbsync.RensanixServerSyncInit(true, appAenderungDate);
                });
                builder.SetNegativeButton("Später", async delegate
                {
                    await dbsync.RensanixServerSyncInit(false, appAenderungDate);
                });

                _alertDialog = builder.Create();
                // An exception from Show is ignored. No button can then be pressed, so neither
                // sync call runs on this path.
                try
                {
                    _alertDialog.Show();
                }
                catch (Exception Ex)
                {

                }
            }
            else
            {
                RensanixKonsole.Instance.Log("SOLLAZO#248# Keine neuen Inhalte gefunden " + appAenderungDate.ToString() + ", Serverpfad: " + RensanixSettings.RensanixHTTPServer);

                await dbsync.RensanixServerSyncInit(false, appAenderungDate);
            }


        }

        /// <summary>
        /// Does nothing until a foreground entry has created a source. After that, it cancels the
        /// source and dismisses the dialog.
        /// </summary>
        public void AppEnteringBackground()
        {
            if (_cancelRensanixServerSync != null)
            {
                try
                {
                    _cancelRensanixServerSync.Cancel();
                    _alertDialog?.Cancel();
                }
                catch (Exception Ex)
                {

                }
            }
        }

        Android.Graphics.Bitmap _missingImage;
        /// <summary>
        /// Decoded once and then shared; every product without a picture gets its own Drawable
        /// over that bitmap, as a Drawable holds the bounds and callback of its one view.
        /// </summary>
        Android.Graphics.Drawables.Drawable MissingImage(Context context)
        {
            if (_missingImage == null)
            {
                _missingImage = BitmapFactory.DecodeResource(context.Resources, VelriDor.Resource.Drawable.image_missing);
            }
            return new BitmapDrawable(_missingImage);
        }


        #endregion

        #region Images

        /// <summary>
        /// Falls back to the placeholder when the product is null, when it has no file name, when
        /// the file is absent, or when decoding fails, so it never returns null.
        /// </summary>
        public Android.Graphics.Drawables.Drawable LoadProductImageSmall(Context context, RensanixProdukt produkt)
        {
            if (string.IsNullOrEmpty(produkt?.SmallProductImageDefault))
                return MissingImage(context);

            string filePath = IocContainer.Resolve<FileHelper>().LocalFilepathWithBundleCheck(produkt.SmallProductImageDefault);
            if (!System.IO.File.Exists(filePath))
                return MissingImage(context);

            var result = Drawable.CreateFromPath(filePath);
            if (result != null)
                return result;
            else
                return MissingImage(context);
        }

        /// <summary>
        /// Unlike the small variant, this returns null rather than the placeholder when the name is
        /// missing or the file is absent.
        /// </summary>
        public async Task<Android.Graphics.Drawables.Drawable> LoadProductImageLarge(Context context, RensanixProductFileStorage picture)
        {
            if (string.IsNullOrEmpty(picture?.LargeProduktBildJpg))
                return null;
                     


            string filePath = IocContainer.Resolve<FileHelper>().LocalFilepathWithBundleCheck(picture?.LargeProduktBildJpg);
            if (!System.IO.File.Exists(filePath))
                return null;

           return await Android.Graphics.Drawables.Drawable.CreateFromPathAsync(filePath);
        }

        /// <summary>
        /// Reads the whole file into a byte array, closes the file, and decodes from an in-memory
        /// copy. Any exception is logged and null is returned.
        /// </summary>
        Drawable LoadDrawableFromDisk(string filePath)
        {
            Drawable drawable = null;
            try
            {

                using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    if (fileStream != null)
                    {
                        var fileData = new byte[fileStream.Length];

                        fileStream.Read(fileData, 0, (int)fileStream.Length);

                        MemoryStream memoryStream = new MemoryStream(fileData);
                        fileStream.Close();
                        drawable = Drawable.CreateFromStream(memoryStream, null);
                    }
                }
            }
            catch (Exception Ex)
            {
                JKTools.JKLog("SOLLAZO#186# Error getting headshot for " + filePath + ", " + Ex.ToString());
            }

            return drawable;
        }
        #endregion

    }
}
