/*
 * Traffic poller variant that DiscoveredInterface.CreateTrafficPoller creates for WMI-subtype
 * interfaces. It differs only in Identifier, which formats to "IW.StatisticsTraffic", the second
 * prefix that TrafficPollerExists accepts.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Interfaces.Common.Models.Discovery
{
    [DataContract(Name = "DTPW", Namespace = "http://schemas.example/2008/Interfaces")]
    [Serializable]
    public class DiscoveredTrafficPollerWmi : DiscoveredTrafficPoller
    {
        public DiscoveredTrafficPollerWmi()
        {
        }
        public DiscoveredTrafficPollerWmi(DiscoveredInterface i) : base(i)
        {
        }

        public override string Identifier
        {
            get { return string.Format("{0}.StatisticsTraffic", "IW"); }
        }
    }
}
