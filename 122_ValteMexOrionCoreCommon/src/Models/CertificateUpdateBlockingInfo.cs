/*
 * A serializable result saying whether a certificate update is blocked, with agent names grouped
 * by pending, failed, offline and outdated state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable, DataContract(Namespace = "http://schemas.valtemex.com/2008/Core", Name = "CertificateUpdateBlockingInfo")]
    public class CertificateUpdateBlockingInfo
    {
        /// <summary>
        /// The lists start empty, so objects built with new never expose null. Data contract
        /// deserialization does not run this constructor, so a list missing from the payload stays
        /// null.
        /// </summary>
        public CertificateUpdateBlockingInfo()
        {
            PendingAgents = Enumerable.Empty<string>();
            FailedAgents = Enumerable.Empty<string>();
            OfflineAgents = Enumerable.Empty<string>();
            OutdatedAgents = Enumerable.Empty<string>();
        }

        [DataMember]
        public bool IsCertificateUpdateBlocked { get; set; }

        [DataMember]
        public IEnumerable<string> PendingAgents { get; set; }

        [DataMember]
        public IEnumerable<string> FailedAgents { get; set; }

        [DataMember]
        public IEnumerable<string> OfflineAgents { get; set; }

        [DataMember]
        public IEnumerable<string> OutdatedAgents { get; set; }
    }
}
