/*
 * Data contract for the state of an installation session on the main server: its id, stage,
 * catalog version, chosen packages, timestamps, type and the state of each server.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Contract.AdminService.Session
{
    /// <summary>
    /// Represents the state of installation for main server.
    /// </summary>
    [DataContract]
    [Serializable]
    public class InstallationSession
    {
        [DataMember(IsRequired = true)]
        public int SessionId { get; set; }

        [DataMember(IsRequired = true)]
        public InstallationSessionStage Stage { get; set; }

        [DataMember(IsRequired = true)]
        public int ProductCatalogVersion { get; set; }

        [DataMember]
        public PackageReference[] SelectedProducts { get; set; }

        [DataMember]
        public DateTimeOffset? CreatedOn { get; set; }

        [DataMember]
        public DateTimeOffset? EndedOn { get; set; }

        [DataMember]
        public DateTimeOffset? StageChangedOn { get; set; }

        [DataMember]
        public InstallationSessionType Type { get; set; }


        /// <summary>
        /// The empty list means a session built with new never has a null server collection, and
        /// IsRequired makes the contract serializer expect this member when reading.
        /// </summary>
        [DataMember(IsRequired = true)]
        public ICollection<InstallationSessionOrionServer> OrionServers { get; set; } =
            new List<InstallationSessionOrionServer>();
    }
}
