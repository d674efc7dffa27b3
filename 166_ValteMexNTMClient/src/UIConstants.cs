/*
 * Holds the string keys the client UI uses: edge label names, link-speed categories, node-option
 * label names and filter control names. Every member is an internal const, so only this assembly
 * can use them and their values are compiled into each place that reads them. Several values
 * differ from their member names in spelling or case. EdgeVlan is "VLAN", NodeOptionIpAddress is
 * "IPAddress" and NodeOptionHostName is "Hostname", so code that compares names should use these
 * constants and not retyped text.
 */
namespace ValteMex.NTM.Client
{
    internal static class UIConstants
    {
        #region Edge names

        // EdgeName "InterfaceName" label
        internal const string EdgeInterfaceName = "InterfaceName";

        // EdgeName "VLAN" persistent labels
        internal const string EdgeVlan = "VLAN";

        // EdgeName "CustomConnections" label
        internal const string EdgeCustomConnections = "CustomConnections";

        // EdgeName "LinkJumps" label
        internal const string EdgeLinkJumps = "LinkJumps";

        // EdgeName "Layer2" label
        internal const string EdgeLayer2 = "Layer2";

        // EdgeName "Layer 3" label
        internal const string EdgeLayer3 = "Layer3";

        // EdgeName "Virtualization" label
        internal const string EdgeVirtualization = "Virtualization";

        // EdgeName "Performance classify" label
        internal const string EdgeLinkSpeed = "LinkSpeed";

        /// <summary>
        /// Link-speed category keys; the suffix case is part of the value, as EdgeLinkSpeed1Gb is
        /// "LinkSpeed1GB" with an upper-case GB.
        /// </summary>
        internal const string EdgeLinkSpeed1 = "LinkSpeed1";
        internal const string EdgeLinkSpeed10 = "LinkSpeed10";
        internal const string EdgeLinkSpeed100 = "LinkSpeed100";
        internal const string EdgeLinkSpeed1000 = "LinkSpeed1000";
        internal const string EdgeLinkSpeed1Gb = "LinkSpeed1GB";
        internal const string EdgeLinkSpeed10Gb = "LinkSpeed10GB";
        internal const string EdgeLinkSpeedUnknown = "LinkSpeedUnknown";

        internal const string EdgeLinkSpeedText = "LinkSpeedText";

        /// <summary>
        /// Built at compile time from the two constants above: "LinkSpeed" + "_" + "LinkSpeedText"
        /// gives "LinkSpeed_LinkSpeedText", so changing either constant changes this one too.
        /// </summary>
        internal const string EdgeLinkSpeedTextName = EdgeLinkSpeed + "_" + EdgeLinkSpeedText;

        #endregion

        #region Node Related

        // Available labels in "Node options" dialog
        internal const string NodeOptionNodeName = "NodeName";
        internal const string NodeOptionIpAddress = "IPAddress";
        internal const string NodeOptionHostName = "Hostname";
        internal const string NodeOptionSystemName = "SystemName";
        internal const string NodeOptionMachineType = "MachineType";
        internal const string NodeOptionVendor = "Vendor";
        internal const string NodeOptionSystemDescription = "SystemDescription";
        internal const string NodeOptionSystemLocation = "SystemLocation";
        internal const string NodeOptionContact = "Contact";
        internal const string NodeOptionPollingMethod = "PollingMethod";
        #endregion

        #region Filter Controls

        /// <summary>
        /// Each value is "Filter" plus the matching edge key, as in "FilterEdgeVLAN" after
        /// EdgeVlan's "VLAN". They are separate literals, though, so renaming an edge key does not
        /// update them.
        /// </summary>
        internal const string FilterEdgeLayer3 = "FilterEdgeLayer3";
        internal const string FilterEdgeLayer2 = "FilterEdgeLayer2";
        internal const string FilterEdgeVirtualization = "FilterEdgeVirtualization";
        internal const string FilterEdgeCustomConnections = "FilterEdgeCustomConnections";
        internal const string FilterEdgeVlan = "FilterEdgeVLAN";

        #endregion
    }
}
