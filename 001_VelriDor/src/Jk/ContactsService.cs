/*
 * Asks the user for permission to read and write contacts, then opens the system's new-contact
 * screen. That screen is prefilled either with a name and phone number, or with company, postal
 * address, phone, fax and e-mail. Both SaveContact overloads await RequestPermissionAsync. It
 * stores a fresh TaskCompletionSource in a static field and completes it at once when both
 * permissions are held, or otherwise starts the request. The static OnRequestPermissionsResult
 * later completes whatever source that field holds, so only the most recently started request is
 * answered by the callback.
 */
using System;
using System.Threading.Tasks;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Android.App;
using Android.Content;
using Android.Provider;
using Android.Runtime;
using Plugin.CurrentActivity;
using Android.Content.PM;

namespace Jk
{
    public class ContactsService : IContactsService
    {
        /// <summary>
        /// Shared by all instances and by the static callback. TrySetResult is used throughout, so
        /// a second completion of the same source is ignored.
        /// </summary>
        static TaskCompletionSource<bool> _contactPermissionTcs = null;
        /// <summary>
        /// Passed to RequestPermissions and matched in OnRequestPermissionsResult so that results
        /// for other requests are skipped.
        /// </summary>
        public const int REQUEST_CONTACTS = 1239;

        /// <summary>
        /// Index 0 is read and index 1 is write; every check in this class addresses them by these
        /// indexes.
        /// </summary>
        static string[] PERMISSIONS_CONTACT = {
            Android.Manifest.Permission.ReadContacts,
            Android.Manifest.Permission.WriteContacts
        };

        /// <summary>
        /// Does nothing if contact permission is not obtained.
        /// </summary>
        public async Task SaveContact(string Name, string Number)
        {
            // When the permission flow ends as false, no screen is opened and no toast is shown.
            if (!(await RequestPermissionAsync()))
                return;

            // The insert action with the contacts content type opens the new-contact screen with
            // the extras below already filled in.
            Intent intent = new Intent(Intent.ActionInsert);
            intent.SetType(ContactsContract.Contacts.ContentType);
            intent.PutExtra(ContactsContract.Intents.Insert.Name, Name);
            intent.PutExtra(ContactsContract.Intents.Insert.Phone, Number);

            CrossCurrentActivity.Current.Activity.StartActivity(intent);
            // The toast appears as soon as the screen is started, without waiting for what the
            // user does there.
            Android.Widget.Toast.MakeText(CrossCurrentActivity.Current.Activity, "ContactSaved", Android.Widget.ToastLength.Short).Show();
        }

        /// <summary>
        /// Reached only when at least one of the two permissions is missing. It either asks the
        /// system or completes the pending task as false.
        /// </summary>
        void RequestContactsPermissions()
        {
            // When Android wants a rationale shown, no permission request is made and the pending
            // task finishes as false.
            if (ActivityCompat.ShouldShowRequestPermissionRationale(CrossCurrentActivity.Current.Activity, PERMISSIONS_CONTACT[0]) ||
                ActivityCompat.ShouldShowRequestPermissionRationale(CrossCurrentActivity.Current.Activity, PERMISSIONS_CONTACT[1]))
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(CrossCurrentActivity.Current.Activity);
                builder.SetTitle("Kontaktzugriff");
                builder.SetMessage("Bitte erlauben Sie zuerst den Zugriff in Ihren Android-Einstellungen");
                builder.SetNegativeButton("Abbrechen", delegate { });
                builder.Show();
                // Completing here releases the awaiting SaveContact at once, without waiting for
                // the dialog to be closed.
                _contactPermissionTcs.TrySetResult(false);
                return;
            }

            // The answer arrives later through OnRequestPermissionsResult with REQUEST_CONTACTS;
            // until then the awaited task stays open.
            ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, PERMISSIONS_CONTACT, REQUEST_CONTACTS);
        }


        /// <summary>
        /// The permissions and grantResults arguments are not read. The current state of both
        /// permissions is queried again instead.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // A result for another request code leaves the pending task open.
            if (requestCode != REQUEST_CONTACTS)
                return;


            Permission readCHK = ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, PERMISSIONS_CONTACT[0]);
            Permission writeCHK = ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, PERMISSIONS_CONTACT[1]);

            // The dialog appears only when both permissions are refused; a single refusal shows
            // nothing.
            if (readCHK == Permission.Denied && writeCHK == Permission.Denied)
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(CrossCurrentActivity.Current.Activity);
                builder.SetTitle("Kontaktzugriff");
                builder.SetMessage("Der Zugriff wurde in den Einstellungen gesperrt.");
                builder.SetNegativeButton("Abbrechen", delegate { });
                builder.Show();
            }


            // One of the two grants is enough. If both are refused the task finishes as false.
            if (readCHK == Permission.Granted || writeCHK == Permission.Granted)
                _contactPermissionTcs.TrySetResult(true);
            else
                _contactPermissionTcs.TrySetResult(false);

        }

        /// <summary>
        /// Example: read is granted and write is denied, so the check below makes a request. If the
        /// user then refuses write, the callback still completes true, because read is granted.
        /// </summary>
        async Task<bool> RequestPermissionAsync()
        {
            // Created before the check, so both branches and the static callback complete this
            // same instance.
            _contactPermissionTcs = new TaskCompletionSource<bool>();

            if (ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, PERMISSIONS_CONTACT[0]) != Permission.Granted
                || ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, PERMISSIONS_CONTACT[1]) != Permission.Granted)
            {
                RequestContactsPermissions();
            }
            else
            {
                // Both permissions are already held, so the task is complete before the await,
                // which then returns true at once.
                _contactPermissionTcs.TrySetResult(true);
            }

            return await _contactPermissionTcs.Task;
        }

        public async Task SaveContact(string organizationName, string street, string plz, string city, string number, string fax, string email)
        {
            if (!(await RequestPermissionAsync()))
                return;

            // Null inputs become empty strings, so the postal text and every extra are non-null
            // strings.
            if (string.IsNullOrEmpty(organizationName)) { organizationName = string.Empty; }
            if (string.IsNullOrEmpty(street)) { street = string.Empty; }
            if (string.IsNullOrEmpty(plz)) { plz = string.Empty; }
            if (string.IsNullOrEmpty(city)) { city = string.Empty; }
            if (string.IsNullOrEmpty(number)) { number = string.Empty; }
            if (string.IsNullOrEmpty(fax)) { fax = string.Empty; }
            if (string.IsNullOrEmpty(email)) { email = string.Empty; }


            Intent intent = new Intent(Intent.ActionInsert);
            intent.SetType(ContactsContract.Contacts.ContentType);
            intent.PutExtra(ContactsContract.Intents.Insert.Company, organizationName);

            // Example: street "Main 1", plz "10115" and city "Berlin" give "Main 1, 10115 Berlin".
            // When all three are empty, only the comma and the two spaces remain.
            intent.PutExtra(ContactsContract.Intents.Insert.Postal, street + ", " + plz + " " + city);

            intent.PutExtra(ContactsContract.Intents.Insert.Phone, number);
            // The fax number goes into the secondary phone field.
            intent.PutExtra(ContactsContract.Intents.Insert.SecondaryPhone, fax);
            intent.PutExtra(ContactsContract.Intents.Insert.Email, email);

            CrossCurrentActivity.Current.Activity.StartActivity(intent);
            Android.Widget.Toast.MakeText(CrossCurrentActivity.Current.Activity, "ContactSaved", Android.Widget.ToastLength.Short).Show();
        }
    }
}
