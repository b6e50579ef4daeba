using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Runtime;

namespace VelriDor.Activities
{
    /// <summary>
    /// Base of every screen. The answer to a permission request arrives here and is passed on to
    /// the two places that wait for it: the contacts service and JKAndroidPermissions.
    /// </summary>
    public class RootActivity : Activity
    {
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            Jk.ContactsService.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            if (grantResults.Length > 0 && grantResults.All(x => x == Permission.Granted))
                JKAndroidPermissions.OKResultHandler(requestCode);
            else
                JKAndroidPermissions.FailedResultHandler(requestCode);
        }
    }
}
