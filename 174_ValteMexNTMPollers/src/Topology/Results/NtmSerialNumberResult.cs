/*
 * Serializable poller result holding a device's serial number and service tag as two strings.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Topology.Results
{
    [DataContract(Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    [Serializable]
    public class NtmSerialNumberResult : PollerResultBase
    {
        [DataMember]
        public string SerialNumber { get; set; }
        [DataMember]
        public string ServiceTag { get; set; }
    }
}
