using System.Runtime.Serialization;

namespace ValteMex.Administration.CentralizedUpgrade.WebApi.Model
{
    /// <summary>
    /// The download and installation state of every server of the centralized upgrade, split by
    /// whether the server is upgraded.
    /// </summary>
    [DataContract]
    public class DownloadAndInstallStatus
    {
        [DataMember(Name = "upgradableServers")]
        public DownloadAndInstallStatusServerResponse[] UpgradableServers { get; set; }

        [DataMember(Name = "notUpgradableServers")]
        public DownloadAndInstallStatusServerResponse[] NotUpgradableServers { get; set; }
    }
}
