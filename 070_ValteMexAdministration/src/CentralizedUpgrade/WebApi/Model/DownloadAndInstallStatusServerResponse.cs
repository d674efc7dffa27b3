using System.Runtime.Serialization;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.CentralizedUpgrade.WebApi.Model
{
    /// <summary>
    /// One server's stage in the centralized upgrade with its download or installation progress.
    /// </summary>
    [DataContract]
    public class DownloadAndInstallStatusServerResponse
    {
        public DownloadAndInstallStatusServerResponse(InstallationSessionOrionServer server)
        {
            Name = server.Name;
            Type = server.Type;
            Stage = server.Stage;
            StageProgress = server.StageProgress;
            PreInstallState = server.PreInstallState;
            Message = server.Message;
            Download = server.Download;
            Installation = server.Installation;
        }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "type")]
        public OrionServerType Type { get; set; }

        [DataMember(Name = "stage")]
        public OrionServerStage Stage { get; set; }

        [DataMember(Name = "stageProgress")]
        public OrionServerStageProgress StageProgress { get; set; }

        [DataMember(Name = "preInstallState")]
        public OrionServerPreInstallState PreInstallState { get; set; }

        [DataMember(Name = "message")]
        public string Message { get; set; }

        [DataMember(Name = "suggestion")]
        public string Suggestion { get; set; }

        [DataMember(Name = "percent")]
        public int Percent { get; set; }

        [DataMember(Name = "downloadSpeed")]
        public string DownloadSpeed { get; set; }

        [DataMember(Name = "isMainPollerUpToDate")]
        public bool IsMainPollerUpToDate { get; set; }

        [DataMember(Name = "isTimeoutReached")]
        public bool IsTimeoutReached { get; set; }

        /// <summary>
        /// The server's download report (JSON), read for its error report.
        /// </summary>
        public string Download { get; set; }

        /// <summary>
        /// The server's installation progress (JSON), read for its error report.
        /// </summary>
        public string Installation { get; set; }
    }
}
