using System;
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Common.PubSub.NodeNotification
{
    /// <summary>
    /// Node was changed in orion. Following attributes of Orion.Nodes entity are watched and node will always has same ID but different data
    /// 
    /// UnManaged, EngineID, Caption, DNS, IP_Address, Vendor, MachineType, SNMPVersion
    /// 
    /// </summary>
    public class NodeChangeEventArgs : NodeEventArgs
    {
        private const string UnManagedPropertyName = "UnManaged";

        /// <summary>
        /// A null dictionary leaves UnManaged false and NodeId 0 (the base constructor returns
        /// early too); a missing NodeId throws from the base constructor.
        /// </summary>
        public NodeChangeEventArgs(IDictionary<string, object> sourceProperties) : base(sourceProperties)
        {
            if (sourceProperties == null)
            {
                return;
            }

            // UnManaged is optional; when absent the property stays false.
            if (sourceProperties.TryGetValue(UnManagedPropertyName, out object value))
            {
                UnManaged = Convert.ToBoolean(value);
            }
        }

        public bool UnManaged { get; }
    }
}
