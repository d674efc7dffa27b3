/*
 * Extends the base server description with one session's state for that server: its stage, its
 * progress within that stage, pre-install state, message, keep-alive time, and text for preflight
 * checks, download and installation. SetServerFailedStage builds on SetServerStage, so a failure
 * always records Failed progress together with its message.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Contract.AdminService.Session
{
    /// <summary>
    /// Represents the state of the Installation Session for the given OrionServer.
    /// </summary>  
    [DataContract]
    [Serializable]
    public class InstallationSessionOrionServer : OrionServer
    {
        [DataMember(IsRequired = true)]
        public int SessionId { get; set; }

        [DataMember(IsRequired = true)]
        public OrionServerStage Stage { get; set; }

        [DataMember(IsRequired = true)]
        public OrionServerStageProgress StageProgress { get; set; }
        
        [DataMember]
        public OrionServerPreInstallState PreInstallState { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public DateTimeOffset? KeepAlive { get; set; }

        [DataMember]
        public string PreflightChecks { get; set; }

        [DataMember]
        public string Download { get; set; }

        [DataMember]
        public string Installation { get; set; }

        /// <summary>
        /// Used in log text; Name, Type, IP and IsHighAvailability come from the base class.
        /// </summary>
        public override string ToString()
            => $"{Name} (Stage={Stage}, StageProgress={StageProgress}, PreInstalState={PreInstallState}, Type={Type}, IP={IP}, IsHA={IsHighAvailability})";

        /// <summary>
        /// Sets stage and progress together but leaves Message unchanged, so an earlier failure
        /// message can remain after a later stage change.
        /// </summary>
        public void SetServerStage(OrionServerStage stage, OrionServerStageProgress progress)
        {
            Stage = stage;
            StageProgress = progress;
        }
        
        public void SetServerFailedStage(OrionServerStage stage, string errorMessage)
        {
            SetServerStage(stage, OrionServerStageProgress.Failed);
            Message = errorMessage;
        }
    }
}
