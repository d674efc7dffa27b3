/*
 * Describes a message source by node, engine, address, caption, machine type, vendor and a created
 * flag, and compares instances by value. Every property except MessageSourceId is fixed in the
 * constructor. MessageSourceId is settable and plays no part in equality or hashing, so two
 * sources that differ only in it are equal.
 */
using ValteMex.Orion.LogMgmt.Contract.Utility;
using System;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public class MessageSource : IEquatable<MessageSource>
    {
        public MessageSource(int? nodeId, int engineId, string ipAddress, string caption, string machineType, string vendor, bool isCreated)
        {
            NodeId = nodeId;
            EngineId = engineId;
            IpAddress = ipAddress;
            Caption = caption;
            MachineType = machineType;
            Vendor = vendor;
            IsCreated = isCreated;
        }

        public int MessageSourceId { get; set; }

        public string Caption { get; }

        public int EngineId { get; }

        public string IpAddress { get; }

        public string MachineType { get; }

        public int? NodeId { get; }

        public string Vendor { get; }

        public bool IsCreated { get; } // While true we are just waiting for the assignments to be updated to include the newly created nodeId

        public override int GetHashCode()
        {
            // Hashes the same members that Equals compares, using case-insensitive hashes for the
            // strings and 0 for null. Values that are equal apart from case therefore hash alike,
            // for example vendor names that differ only in case.
            return HashCodeHelper.GetHashCode(
                this.EngineId.GetHashCode(),
                IpAddress != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(IpAddress) : 0,
                NodeId.GetHashCode(),
                MachineType != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(MachineType) : 0,
                Vendor != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(Vendor) : 0,
                Caption != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(Caption) : 0,
                IsCreated.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MessageSource);
        }

        public bool Equals(MessageSource other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Strings compare ordinally ignoring case, so null and an empty string differ. NodeId
            // compares by value, with null equal only to null.
            return EngineId == other.EngineId
                && string.Equals(IpAddress, other.IpAddress, StringComparison.OrdinalIgnoreCase)
                && NodeId == other.NodeId
                && string.Equals(MachineType, other.MachineType, StringComparison.OrdinalIgnoreCase)
                && string.Equals(Vendor, other.Vendor, StringComparison.OrdinalIgnoreCase)
                && string.Equals(Caption, other.Caption, StringComparison.OrdinalIgnoreCase)
                && IsCreated == other.IsCreated;
        }
    }
}
