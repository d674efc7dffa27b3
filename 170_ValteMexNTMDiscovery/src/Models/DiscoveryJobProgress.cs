/*
 * Carries a discovery job's progress as a data contract: counters, endpoint names, phase text and
 * a map of discovered-object counts keyed by object kind. ToString builds a status line from
 * string resources, using the "Nodes" count and the most specific endpoint that is known.
 * FillFromSerializedString reloads this instance from an XML form of the same type.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.NTM.Data;
using ValteMex.NTM.JobSchedulingService.Contract;
using ValteMex.Orion.Common;
using Resources = ValteMex.NTM.Strings.Resources;

namespace ValteMex.NTM.Discovery.Models
{
    [DataContract(Name = "DiscoveryJobProgress", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class DiscoveryJobProgress : JobProgressBase
    {
        #region Public members

        [DataMember(Name = "CurrentEndpoint")]
        public string CurrentEndpoint { get; set; }

        /// <summary>
        /// Counts per object kind; ToString reads only the "Nodes" key.
        /// </summary>
        [DataMember(Name = "DiscoveredObjects")]
        public Dictionary<string, int> DiscoveredObjects { get; set; }

        [DataMember(Name = "HopNumber")]
        public int HopNumber { get; set; }

        [DataMember(Name = "IcmpResceived")]
        public int IcmpResceived { get; set; }

        [DataMember(Name = "RequestsMade")]
        public int RequestsMade { get; set; }

        [DataMember(Name = "LastDetectedEndpoint ")]
        public string LastDetectedEndpoint { get; set; }

        [DataMember(Name = "LastDiscoveredEndpoint")]
        public string LastDiscoveredEndpoint { get; set; }

        [DataMember(Name = "DiscoveryPhase")]
        public string DiscoveryPhase { get; set; }

        #endregion

        #region CTOR

        public DiscoveryJobProgress()
        {
            // Created empty so that ToString can call ContainsKey on a new instance without a null
            // check.
            DiscoveredObjects = new Dictionary<string, int>();
        }

        #endregion

        public override string ToString()
        {
            // Without a "Nodes" entry the status reports 0 with the current endpoint. With one,
            // the endpoint shown is the last discovered one, else the last detected one, else the
            // current one. A count of exactly 1 picks a different resource than any other count.
            if (DiscoveredObjects.ContainsKey("Nodes"))
            {
                if (!string.IsNullOrEmpty(LastDiscoveredEndpoint))
                {
                    return string.Format(DiscoveredObjects["Nodes"] == 1 ? Resources.LSLIBCODE_VB0_20 : Resources.LSLIBCODE_VB0_19, DiscoveredObjects["Nodes"], LastDiscoveredEndpoint);
                }
                else
                {
                    if (!string.IsNullOrEmpty(LastDetectedEndpoint))
                    {
                        return string.Format(DiscoveredObjects["Nodes"] == 1 ? Resources.LSLIBCODE_VB0_18 : Resources.LSLIBCODE_VB0_17, DiscoveredObjects["Nodes"], LastDetectedEndpoint);
                    }
                    else
                    {
                        return string.Format(DiscoveredObjects["Nodes"] == 1 ? Resources.LSLIBCODE_VB0_3 : Resources.LSLIBCODE_VB0_2, DiscoveredObjects["Nodes"],
                                             CurrentEndpoint);
                    }
                }
            }
            else
            {
                return string.Format(Resources.LSLIBCODE_VB0_2, 0, CurrentEndpoint);
            }
        }

        public override void FillFromSerializedString(string serializedData)
        {
            // Deserializes a whole temporary instance, then copies only the current endpoint,
            // object counts, ICMP count, hop number and phase onto this one; the other members
            // keep their existing values.
            DiscoveryJobProgress progress =
                serializedData.FromXmlString<DiscoveryJobProgress>();
            this.CurrentEndpoint = progress.CurrentEndpoint;
            this.DiscoveredObjects = progress.DiscoveredObjects;
            this.IcmpResceived = progress.IcmpResceived;
            this.HopNumber = progress.HopNumber;
            this.DiscoveryPhase = progress.DiscoveryPhase;
        }
    }
}
