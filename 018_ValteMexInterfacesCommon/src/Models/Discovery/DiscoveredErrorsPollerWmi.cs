using System;
using System.Runtime.Serialization;

namespace ValteMex.Interfaces.Common.Models.Discovery
{
    /// <summary>
    /// Discovery helper object used to link a interface poller object to a interfaces interface error poller
    /// </summary>
	[Serializable]
	[DataContract(Name = "DEPW", Namespace = "http://schemas.valtemex.com/2008/Interfaces")]
	public class DiscoveredErrorsPollerWmi : DiscoveredErrorsPoller
	{
        /// <exclude />
		public DiscoveredErrorsPollerWmi()
		{
		}

        /// <exclude />
		public DiscoveredErrorsPollerWmi(DiscoveredInterface i) : base(i)
		{
		}

        /// <exclude />
        public override string Identifier
        {
            get
            {
                // This builds "IW.StatisticsErrors" from the WMI net-object type prefix, in
                // parallel with the "I." prefix used by the SNMP identifier.
                return Common.Constants.NETOBJECTTYPE_WMI + ".StatisticsErrors";
            }
        }
	}
}
