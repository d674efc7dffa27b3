/*
 * Represents a range of IPv4 addresses as a start and an end string, checked once in the
 * constructor. Both values must pass the IPv4 check, and start must not compare greater than end.
 * Equality and hashing use the stored strings rather than parsed addresses, and the two values are
 * serialized as the Start and End data members.
 */
using System;
using System.Runtime.Serialization;
using System.Net;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Helpers;

namespace ValteMex.NTM.Data.Models
{
	[DataContract(Name = "IpAddressRange")]
    public class IpAddressRange : IEquatable<IpAddressRange>
    {
        [DataMember(Name = "Start")]
        public string Start { get; private set; }

        [DataMember(Name = "End")]
        public string End { get; private set; }

        /// <summary>
        /// Null or empty arguments throw ArgumentNullException before any format or order check
        /// runs.
        /// </summary>
        public IpAddressRange(string start, string end)
        {
            if (string.IsNullOrEmpty(start))
            {
                throw new ArgumentNullException("start");
            }

            if (string.IsNullOrEmpty(end))
            {
                throw new ArgumentNullException("end");
            }

            ValidateIpStrings(start, end);

            this.Start = start;
            this.End = end;
        }

        public bool Equals(IpAddressRange other)
        {
            // The text is compared as written, so two ranges are equal only when both stored
            // strings match.
            return other != null && this.Start.Equals(other.Start, StringComparison.CurrentCulture) && this.End.Equals(other.End, StringComparison.CurrentCulture);
        }
    
        public override bool Equals(object obj)
        {
            return obj is IpAddressRange && Equals(obj as IpAddressRange);
        }

        public override int GetHashCode()
        {
            // Because the hashes are added, swapping Start and End gives the same hash.
            return this.Start.GetHashCode() + this.End.GetHashCode();
        }

        private void ValidateIpStrings(string start, string end)
        {
            //validate ip addresses
            if (!ValidationHelper.ValidateIPv4(start) || !ValidationHelper.ValidateIPv4(end))
            {
                throw new FormatException("Both start and end addresses should be valid IPv4 addresses");
            }

            //validate comparison
            var comparer = new IPv4AddressComparer();
            // A start equal to the end is accepted and gives a single-address range, since only a
            // positive result is rejected.
            if (comparer.Compare(IPAddress.Parse(start), IPAddress.Parse(end)) > 0)
            {
                throw new ArgumentException("start address is bigger than end address");
            }
        }
    }
}
