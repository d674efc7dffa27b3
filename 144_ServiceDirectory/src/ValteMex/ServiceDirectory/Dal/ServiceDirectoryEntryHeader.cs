/*
 * Identifies one service instance on one server by three strings and gives it value equality, so
 * headers can be kept in hash sets and passed as a filter to the primary store. Two headers are
 * equal when all three strings match, and the hash code is built from the same three fields.
 */
using System;

namespace ValteMex.ServiceDirectory.Dal
{
    public class ServiceDirectoryEntryHeader : IEquatable<ServiceDirectoryEntryHeader>
    {
        public ServiceDirectoryEntryHeader(string serverId, string serviceId, string serviceLogicalInstanceId)
        {
            this.ServerId = serverId;
            this.ServiceId = serviceId;
            this.ServiceLogicalInstanceId = serviceLogicalInstanceId;
        }

        public string ServerId { get; }
        public string ServiceId { get; }
        public string ServiceLogicalInstanceId { get; }

        public bool Equals(ServiceDirectoryEntryHeader other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The static string.Equals compares ordinally and accepts nulls, so two headers whose
            // fields are both null in the same places are equal.
            return string.Equals(this.ServerId, other.ServerId)
                && string.Equals(this.ServiceId, other.ServiceId)
                && string.Equals(this.ServiceLogicalInstanceId, other.ServiceLogicalInstanceId);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type match is required, so an instance of a derived type never equals a
            // base-type header here.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }
            return this.Equals((ServiceDirectoryEntryHeader)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Each field is folded in by multiplying the running value by 397 and XOR-ing the
                // field's hash. Null fields count as 0, and unchecked lets the multiplication wrap
                // on overflow instead of throwing.
                var hashCode = (this.ServerId != null ? this.ServerId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (this.ServiceId != null ? this.ServiceId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (this.ServiceLogicalInstanceId != null ? this.ServiceLogicalInstanceId.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
