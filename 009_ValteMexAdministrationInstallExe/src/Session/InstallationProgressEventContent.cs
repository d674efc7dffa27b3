using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.InstallExecutor.InstallMessages;

namespace ValteMex.Administration.InstallExecutor.Session
{
    /// <summary>
    /// Installation session event content
    /// </summary>
    [DataContract]
    public class InstallationProgressEventContent : Progress
    {
        /// <summary>
        /// Event type
        /// </summary>
        [DataMember]
        public InstallExecutorEventType EventType { get; set; }

        /// <summary>
        /// Applications which are locking setup action
        /// </summary>
        [DataMember]
        [SuppressMessage("Usage", "CA2227: Collection properties should be read only")]
        public IEnumerable<string> FilesInUse { get; set; }

        /// <summary>
        /// Error information containing information about what caused setup to start rollback or completely fail
        /// and what to do about it, possibly with embedded help article.
        /// </summary>
        [DataMember]
        public ErrorReport ErrorReport { get; set; }
    }
}
