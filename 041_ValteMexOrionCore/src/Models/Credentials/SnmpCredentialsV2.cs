/*
 * SNMP v2c credential whose only secret is a community string, reported as Version SNMP2c. Match
 * treats two v2c credentials as equal by community alone.
 */
using System;
using ValteMex.Orion.Core.SharedCredentials;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Credentials
{
    [Serializable]
    [DataContract(Name = "SnmpCredentialsV2", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class SnmpCredentialsV2 : SnmpCredentials
    {
        [CredentialProperty]
        [DataMember]
        public string Community { get; set; }

        public override SNMPVersion Version => SNMPVersion.SNMP2c;

        public SnmpCredentialsV2()
        {
            // Starts as empty rather than null, so a fresh instance matches only another whose
            // community is also empty.
            Community = string.Empty;
        }

        /// <summary>
        /// Copies the base Credential fields (ID, Name, Description, Owner, IsBroken) and then the
        /// community. Order is not copied. A null src throws when CopyFrom reads it.
        /// </summary>
        public SnmpCredentialsV2(SnmpCredentialsV2 src)
        {
            CopyFrom(src);
            Community = src.Community;
        }

        /// <summary>
        /// Ignores Name, ID and the other base fields. For example, two credentials with different
        /// names but community "abc" both match.
        /// </summary>
        public override bool Match(Credential otherCredential)
        {
            if (otherCredential == null)
                return false;
            if (!(otherCredential is SnmpCredentialsV2))
                return false;
            if (!string.Equals(Community, ((SnmpCredentialsV2) otherCredential).Community))
                return false;
            return true;
        }
    }
}
