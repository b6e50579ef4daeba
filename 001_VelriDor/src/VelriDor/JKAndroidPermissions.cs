/*
 * Asks Android for runtime permissions and turns each request into a Task<bool> that the caller
 * awaits. A PermissionObject carries the permission names, the one to check first, an optional
 * reason text and a TaskCompletionSource. It is added to the static _PermissionTable and keyed by
 * its ID, which also serves as the Android request code. RequestPermissionsReason either finishes
 * at once when the tested permission is held, shows the reason first in an alert dialog or
 * snackbar, or asks the system directly. OKResultHandler or FailedResultHandler, called with that
 * ID, completes the task and drops the entry.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Plugin.CurrentActivity;
using System;
using System.Collections.Generic;
using Android.Gms.Common;
using System.Linq;
using System.Threading.Tasks;
using VelriDor;

namespace VelriDor
{
    public class JKAndroidPermissions
    {
        /// <summary>
        /// Asks for WriteContacts. A non-null reason is shown in an alert dialog before the system
        /// prompt, while a null reason leaves Reason empty and goes straight to the prompt. The
        /// awaited result stays pending until a result handler is called with this object's ID.
        /// </summary>
        public static async Task<bool> ContactsWritePermission(string permissionReason)
        {
            var permissions = new PermissionObject();
            permissions.Permissions = new String[] { Android.Manifest.Permission.WriteContacts };
            permissions.PermissionToTest = Android.Manifest.Permission.WriteContacts;

            if (!(permissionReason is null))
            {
                permissions.Reason = permissionReason;
                permissions.AsPopup = false;
            }

            try
            {
                // Only exceptions raised while starting the request are caught here, and they
                // yield false; otherwise the outcome arrives later through Result.
                RequestPermissionsReason(permissions);
            }
            catch (Exception)
            {
                return false;
            }

            return await permissions.Result.Task;
        }

        public static async Task<bool> LocationPermission(string permissionReason = null)
        {
            var permissions = new PermissionObject();
            permissions.Permissions = new String[] { Android.Manifest.Permission.AccessFineLocation, Android.Manifest.Permission.AccessCoarseLocation };
            // Both fine and coarse location are requested, but only fine location is checked to
            // decide whether to ask at all.
            permissions.PermissionToTest = Android.Manifest.Permission.AccessFineLocation;

            if (!(permissionReason is null))
            {
                permissions.Reason = permissionReason;
                permissions.AsPopup = false;
            }

            try
            {
                RequestPermissionsReason(permissions);
            }
            catch (Exception)
            {
                return false;
            }

            return await permissions.Result.Task;
        }

        /// <summary>
        /// Completes the pending task with true for the matching ID. An unknown or already finished
        /// ID is ignored.
        /// </summary>
        public static void OKResultHandler(int id)
        {
            var permissionObject = _PermissionTable.FirstOrDefault(x => x.ID == id);
            if (permissionObject != null)
            {
                permissionObject.Result.SetResult(true);
                // Removing the entry makes a second call with the same ID a no-op. Because of
                // this, SetResult, which throws on an already completed TaskCompletionSource, runs
                // only once.
                _PermissionTable.Remove(permissionObject);
            }
        }

        public static void FailedResultHandler(int id)
        {
            var permissionObject = _PermissionTable.FirstOrDefault(x => x.ID == id);
            if (permissionObject != null)
            {
                permissionObject.Result.SetResult(false);
                _PermissionTable.Remove(permissionObject);
            }
        }
        /// <summary>
        /// Does the same checks as Has but reports through obj.Result instead of a return value:
        /// false at the first permission that is not granted, otherwise true.
        /// </summary>
        private void HasPermissions(PermissionObject obj)
        {
            if (obj == null) return;
            if (!string.IsNullOrEmpty(obj.PermissionToTest))
            {
                if (ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, obj.PermissionToTest) != Permission.Granted)
                {
                    obj.Result.SetResult(false);
                    return;
                }
            }
            foreach (string permission in obj.Permissions)
            {
                if (ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, permission) != Permission.Granted)
                {
                    obj.Result.SetResult(false);
                    return;
                }
            }
            obj.Result.SetResult(true);

            return;
        }

        /// <summary>
        /// Returns true only when PermissionToTest, if set, and every name in Permissions are
        /// granted for the current activity. An empty Permissions array with no tested permission
        /// yields true.
        /// </summary>
        private bool Has(PermissionObject obj)
        {
            if (obj == null) return false;
            if (!string.IsNullOrEmpty(obj.PermissionToTest))
            {
                if (ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, obj.PermissionToTest) != Permission.Granted)
                {
                    return false;
                }
            }
            foreach (string permission in obj.Permissions)
            {
                if (ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, permission) != Permission.Granted)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Registers obj, then asks the system for all its permissions under obj.ID. When Has
        /// already finds them granted, it completes the request as true straight away instead.
        /// </summary>
        private void RequestPermissions(PermissionObject obj)
        {
            _PermissionTable.Add(obj);
            if (!Has(obj))
            {
                ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, obj.Permissions, obj.ID);
            }
            else
            {
                OKResultHandler(obj.ID);
            }

        }
        private static void RequestPermissionsReason(PermissionObject obj)
        {
            _PermissionTable.Add(obj);

            // Only PermissionToTest is checked here. If it is granted, the task completes as true
            // without any prompt, whatever the other names in Permissions are.
            if (ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, obj.PermissionToTest) == Permission.Granted)
            {
                OKResultHandler(obj.ID);
            }
            else if (!string.IsNullOrEmpty(obj.Reason))
            {
                // With AsPopup false a modal alert is shown. With true a snackbar is shown
                // instead, and its dismissal is handled by MySnackBarCallback.
                if (!obj.AsPopup)
                {
                    var builder = new Android.App.AlertDialog.Builder(CrossCurrentActivity.Current.Activity);
                    builder.SetMessage(obj.Reason);
                    // Choosing OK starts the system request under the same ID. Cancel, or leaving
                    // the alert with back or an outside tap, finishes the task as false.
                    builder.SetPositiveButton("OK", (o, x) => { ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, obj.Permissions, obj.ID); });
                    builder.SetNegativeButton("Cancel", (o, x) => { FailedResultHandler(obj.ID); });
                    var dialog = builder.Create();
                    dialog.CancelEvent += (o, x) => { FailedResultHandler(obj.ID); };
                    dialog.Show();
                }
                else
                {
                    // The OK action does nothing itself; tapping it dismisses the snackbar, and
                    // the callback then starts the system request. The duration is 10 s, passed as
                    // 10000 ms.
                    var snack = Snackbar.Make(GetSnackbarAnchorView(), obj.Reason, (int)TimeSpan.FromSeconds(10).TotalMilliseconds).SetAction("OK", x => { });
                    snack.SetCallback(new MySnackBarCallback(obj));
                    snack.Show();
                }
            }
            else
            {
                // No reason text means the system prompt is shown directly.
                ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, obj.Permissions, obj.ID);
            }
        }

        private static View GetSnackbarAnchorView()
        {
            // Android.R.id.content is the root of the current activity's content. Snackbar.Make
            // searches upward from this view for a parent to attach to.
            return CrossCurrentActivity.Current.Activity.FindViewById(global::Android.Resource.Id.Content);
        }

        /// <summary>
        /// Holds the pending requests, one per ID, because PermissionObject equality and hash both
        /// use ID. It is shared by all the static members.
        /// </summary>
        private static HashSet<PermissionObject> _PermissionTable = new HashSet<PermissionObject>();

        /// <summary>
        /// Needed to be used for snack bar permission dialog.
        /// </summary>
        public class MySnackBarCallback : Android.Support.Design.Widget.Snackbar.Callback
        {
            private PermissionObject _permissionObject;

            public MySnackBarCallback(PermissionObject permissionObject)
            {
                _permissionObject = permissionObject;

            }
            public override void OnDismissed(Android.Support.Design.Widget.Snackbar snackbar, int evt)
            {
                // A timeout dismissal fails the request. Any other dismissal, such as the OK
                // action or a swipe, goes on to the system prompt under the same ID.
                if (evt == DismissEventTimeout)
                    JKAndroidPermissions.FailedResultHandler(_permissionObject.ID);
                else
                    ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, _permissionObject.Permissions, _permissionObject.ID);
                base.OnDismissed(snackbar, evt);

            }
        }

        public class PermissionObject
        {
            /// <summary>
            /// Shared counter behind the lazily assigned IDs: the first PermissionObject whose ID
            /// is read gets 1, the next gets 2, and so on.
            /// </summary>
            private static int uniqueIdHolder = 0;
            private int _id = -1;

            public PermissionObject()
            {
                Result = new TaskCompletionSource<bool>();
                AsPopup = false;
                Reason = "";
            }

            public string Reason { get; set; }

            public bool AsPopup { get; set; }
            public TaskCompletionSource<bool> Result { get; set; }

            /// <summary>
            /// The ID is fixed on its first read. That happens at the latest when the object is
            /// added to the table, since GetHashCode reads it.
            /// </summary>
            public int ID
            {
                get
                {
                    if (_id == -1)
                    {
                        uniqueIdHolder++;
                        _id = uniqueIdHolder;
                    }
                    return _id;
                }
            }

            public override int GetHashCode()
            {
                return ID.GetHashCode();
            }

            /// <summary>
            /// Two objects are equal when their IDs match. Null and non-PermissionObject arguments
            /// are never equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                PermissionObject temp = obj as PermissionObject;
                if (object.ReferenceEquals(temp, null))
                {
                    return false;
                }
                else
                {
                    return temp.ID == ID;
                }
            }

            public String[] Permissions { get; set; }

            public String PermissionToTest { get; set; }

            public String desc { get; set; }
        }
    }
}
