/*
 * Declares three event delegate types in the sender-plus-args pattern, one each for configuration,
 * download and installation completion.
 */
namespace ValteMex.Administration.Contract.Events
{
    public delegate void ConfigurationComplete(object sender, ConfigurationCompleteArgs args);
    public delegate void DownloadComplete(object sender, DownloadCompleteArgs args);
    public delegate void InstallationComplete(object sender, InstallationCompleteArgs args);
}
