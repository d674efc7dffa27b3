/*
 * Holds one node IP address row, with its numeric form, interface index, type and subnet mask,
 * ready to be handed to a bulk upsert.
 */
namespace ValteMex.Orion.Core.Common.DALs
{
    using System;
    using System.Data.SqlTypes;

    /// <summary>
    /// Represents one item of upser node item
    /// </summary>
    [Serializable]
    public class NodeIPAddressItem
    {
        public int NodeId { get; set; }

        public string IPAddress { get; set; }

        public SqlGuid IPAddressN { get; set; }

        public int? InterfaceIndex { get; set; }

        public string IPAddressType { get; set; }

        public string SubnetMask { get; set; }

        /// <summary>
        /// Serializers that follow the ShouldSerialize naming pattern call this and leave
        /// InterfaceIndex out when it has no value.
        /// </summary>
        public bool ShouldSerializeInterfaceIndex()
        {
            return InterfaceIndex.HasValue;
        }
    }
}
