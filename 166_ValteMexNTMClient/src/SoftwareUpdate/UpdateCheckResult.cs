/*
 * Outcome of an update check, including communication errors and cancellation.
 */
namespace ValteMex.NTM.Client.SoftwareUpdate
{
    public enum UpdateCheckResult
    {
        NoNewUpdateAvailable,
        UpdateAvailable,
        CommunicationError,
        Cancelled
    }
}
