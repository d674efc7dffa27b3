using System;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// One file to download: where it comes from, the checksum it must have and the product it
    /// belongs to.
    /// </summary>
    [Serializable]
    public class DownloadResource
    {
        public Uri Uri { get; set; }

        public string Checksum { get; set; }

        public string ProductId { get; set; }

        public string ProductVersion { get; set; }

        public InstallerSource InstallerSource { get; set; }

        public ResourceType ResourceType { get; set; }

        public override string ToString()
        {
            return $"{Uri} ({ProductId} {ProductVersion})";
        }
    }
}
