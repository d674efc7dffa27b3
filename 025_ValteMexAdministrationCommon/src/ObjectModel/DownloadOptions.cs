namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// ForceDownload downloads again even when a file with the right checksum is at hand;
    /// CustomInstallerLocation is where installers are looked for before downloading.
    /// </summary>
    public class DownloadOptions
    {
        public bool ForceDownload { get; set; }

        public string CustomInstallerLocation { get; set; }
    }
}
