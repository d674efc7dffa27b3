/*
 * A resource checksum equal to IgnoreChecksumVerificationValue, ignoring case, turns off checksum
 * verification.
 */
namespace ValteMex.Administration.Downloader;

public static class DownloaderParameters
{
    public static readonly string IgnoreChecksumVerificationValue = "IgnoreChecksumVerification";
    public static readonly string ForceDownloadValue = "ForceDownload";
}
