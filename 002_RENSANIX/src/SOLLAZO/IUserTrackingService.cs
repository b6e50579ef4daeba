/*
 * Declares tracking of app pages, categorised events, and exceptions flagged as fatal or not.
 */
namespace SOLLAZO
{
    public interface IUserTrackingService
    {
        void TrackAppPage(string pageNameToTrack);
        void TrackAppEvent(string eventCategory, string eventToTrack);
        void TrackAppException(string exceptionMessageToTrack, bool isFatalException);
    }
}
