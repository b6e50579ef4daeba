/*
 * Exposes version and build numbers as read-only strings to callers.
 */
namespace MimeNia
{
    public interface IJkHelpers
    {
        string VersionNumber { get; }
        string BuildNumber { get; }
    }
}
