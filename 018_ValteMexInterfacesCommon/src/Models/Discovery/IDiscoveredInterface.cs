/*
 * Read-only view of one interface found by discovery, extending IDiscoveredObjectWithIcon: node
 * and interface ids, names, alias, type and subtype, numeric oper and admin status, VLAN port
 * types and VLANs. IsSelected is the only member with a setter.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Interfaces.Common.Models.Discovery
{
    public interface IDiscoveredInterface : IDiscoveredObjectWithIcon
    {
        int DiscoveredNodeID { get; }
        int DiscoveredInterfaceID { get; }
        string InterfaceName { get; }
        int InterfaceType { get; }
        int InterfaceSubType { get; }
        string InterfaceTypeDescription { get; }
        int OperStatus { get; }
        int AdminStatus { get; }
        string IfName { get; }
        string InterfaceAlias { get; }
        string ObjectSubType { get; }
        VlanPortType[] PortType { get; }
        List<DiscoveredVLAN> VLANs { get; }
        /// <summary>
        /// Nullable, so null is a third state beside true and false.
        /// </summary>
        bool? Virtual { get; }
        string IconName { get; }

        bool IsSelected { get; set; }
    }
}
