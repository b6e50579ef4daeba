/*
 * Holds a process-wide platform identifier, "undefined" until assigned, beside static entry points
 * for tracking pages, events and exceptions.
 */
namespace SOLLAZO
{
    public class UserTrackingService
	{
        private static string _platformIdentifier = "undefined";

        public static string PlatformIdentifier
        {
            get
            {
                return _platformIdentifier;
            }

            set
            {
                _platformIdentifier = value;
            }
        }

        public static void TrackAppPage(string pageNameToTrack)
		{
        }

        public static void TrackAppEvent(string eventCategory, string eventToTrack)
		{
        }

        public static void TrackAppException(string exceptionMessageToTrack, bool isFatalException)
        {
        }
	}
}
