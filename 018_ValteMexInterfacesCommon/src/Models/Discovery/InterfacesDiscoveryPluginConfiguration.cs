/*
 * Holds the auto-import filters for interfaces discovery: allowed statuses, VLAN port types,
 * virtual flags and expression filters. Every member is optional in the serialized data, so a
 * deserialized instance may hold null lists. SetDefaults fills those lists and returns the same
 * object so calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Interfaces.Common.Enums;
using ValteMex.Interfaces.Discovery;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Enums;

namespace ValteMex.Interfaces.Common.Models.Discovery
{
    [DataContract(Name = "InterfacesDiscoveryPluginConfiguration", Namespace = "http://schemas.example/2008/Interfaces")]
    [Serializable]
    public class InterfacesDiscoveryPluginConfiguration : DiscoveryPluginConfigurationBase
    {
        [DataMember(IsRequired = false)]
        public List<IfAutoImportStatus> AutoImportStatus { get; set; }

        [DataMember(IsRequired = false)]
        public List<VlanPortType> AutoImportVlanPortTypes { get; set; }

        [DataMember(IsRequired = false)]
        public List<bool?> AutoImportVirtualTypes { get; set; }

        [DataMember(IsRequired = false)]
        public List<InterfaceFiltering.Expression> AutoImportExpressionFilter { get; set; }

        /// <summary>
        /// Only null lists are replaced, and an empty list is kept as is. The status default is
        /// just Up, the port type default is Trunk, Access and Unknown, and the virtual default
        /// covers true, false and null. AutoImportExpressionFilter is left untouched.
        /// </summary>
        public InterfacesDiscoveryPluginConfiguration SetDefaults()
        {
            if (AutoImportStatus == null)
            {
                AutoImportStatus = new List<IfAutoImportStatus>
                {
                    IfAutoImportStatus.Up
                };
            }

            if (AutoImportVlanPortTypes == null)
            {
                AutoImportVlanPortTypes = new List<VlanPortType>
                {
                    VlanPortType.Trunk,
                    VlanPortType.Access,
                    VlanPortType.Unknown
                };
            }

            if (AutoImportVirtualTypes == null)
            {
                AutoImportVirtualTypes = new List<bool?>
                {
                    true,
                    false,
                    null
                };
            }

            return this;
        }
    }
}
