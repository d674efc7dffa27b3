/*
 * Data-contract IP range given either by start and end addresses or by CIDR text, with value
 * equality over all three strings.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Netflow.Contracts.IPGroups
{
    [Serializable]
    [DataContract(Name="IPRange", Namespace="http://schemas.valtemex.com/2008/NTA")]
    public class IPRange
    {
        [DataMember(Order = 0)]
        public string StartIP { get; set; }
        [DataMember(Order = 1)]
        public string EndIP { get; set; }
        [DataMember(Order = 2)]
        public string CIDR { get; set; }

        /// <summary>
        /// Derived from CIDR, so it is left out of serialization.
        /// </summary>
        [IgnoreDataMember]
        public bool CIDRBased
        {
            get
            {
                // Any non-whitespace CIDR text counts; the text is not parsed or checked.
                return !string.IsNullOrWhiteSpace(CIDR);
            }
        }

        public override bool Equals(object obj)
        {
            IPRange other = obj as IPRange;

            // Uses ordinal string comparison, under which two nulls are equal.
            return other != null && (string.Equals(this.StartIP, other.StartIP) && string.Equals(this.EndIP, other.EndIP) && string.Equals(this.CIDR, other.CIDR));
        }

        public override int GetHashCode()
        {
            // Starting from 0 makes the first step simply the StartIP hash; each later step
            // multiplies by 397 and XORs the next hash, and a null string contributes 0.
            return ((0 * 397 ^
                (this.StartIP == null ? 0 : this.StartIP.GetHashCode())) * 397 ^
                (this.EndIP == null ? 0 : this.EndIP.GetHashCode())) * 397 ^
                (this.CIDR == null ? 0 : this.CIDR.GetHashCode());
        }
    }
}
