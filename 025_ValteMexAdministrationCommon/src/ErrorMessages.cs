/*
 * Holds the shared user-facing message for when installation files are not available locally.
 */
namespace ValteMex.Administration.Common
{
    public static class ErrorMessages
    {
        public const string OfflineFileNotFoundError = "Installation files for ValteMex Platform are not available locally. Connect to the Internet to download the files automatically or use the offline installer.";
    }
}
