/*
 * SNMP v3 credential holding user, context, privacy and authentication settings. Each is tagged as
 * a credential property, and both passwords are marked Encrypted. AuthenticationLevel derives the
 * SNMP security level from the two type enums. Match compares Name and then every v3 field through
 * EqualsToExcludingName, so callers can compare either with or without the name.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Core.Models.Credentials
{
    [Serializable]
    [DataContract(Name = "SnmpCredentialsV3", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class SnmpCredentialsV3 : SnmpCredentials
    {
        [CredentialProperty]
        [DataMember]
        public string UserName { get; set; }

        [CredentialProperty]
        [DataMember]
        public string Context { get; set; }

        [CredentialProperty]
        [DataMember]
        public SNMPv3PrivacyType PrivacyType { get; set; }

        [CredentialProperty]
        [DataMember]
        public SNMPv3AuthType AuthenticationType { get; set; }

        [CredentialProperty(Encrypted = true)]
        [DataMember]
        public string PrivacyPassword { get; set; }

        [CredentialProperty(Encrypted = true)]
        [DataMember]
        public string AuthenticationPassword { get; set; }

        [CredentialProperty]
        [DataMember]
        public bool PrivacyKeyIsPassword { get; set; }

        [CredentialProperty]
        [DataMember]
        public bool AuthenticationKeyIsPassword { get; set; }
        /// <summary>
        /// Backing store for AuthenticationLevel; the getter reassigns it on read.
        /// </summary>
        private SnmpAuthenticationLevel authenticationLevel;

        /// <summary>
        /// Builds a new instance on every read, so changing one result never affects a later one.
        /// </summary>
        public static SnmpCredentialsV3 Empty => new SnmpCredentialsV3();

        public override SNMPVersion Version => SNMPVersion.SNMP3;

        /// <summary>
        /// Reads AuthenticationType first and then PrivacyType. For example, a set auth type with
        /// PrivacyType None gives AuthNoPriv, a set auth type with a privacy type gives AuthPriv,
        /// and both None give NoAuthNoPriv.
        /// </summary>
        public SnmpAuthenticationLevel AuthenticationLevel
        {
            get
            {
                if (AuthenticationType == SNMPv3AuthType.None)
                {
                    if (PrivacyType == SNMPv3PrivacyType.None)
                        authenticationLevel = SnmpAuthenticationLevel.NoAuthNoPriv;
                }
                else
                {
                    authenticationLevel = PrivacyType == SNMPv3PrivacyType.None
                        ? SnmpAuthenticationLevel.AuthNoPriv
                        : SnmpAuthenticationLevel.AuthPriv;
                }

                return authenticationLevel;
            }
        }

        /// <summary>
        /// Sets every string to empty and both types to None, so a new instance reports
        /// NoAuthNoPriv and compares equal to another default instance.
        /// </summary>
        public SnmpCredentialsV3()
        {
            Name = string.Empty;
            UserName = string.Empty;
            Context = string.Empty;
            PrivacyType = SNMPv3PrivacyType.None;
            AuthenticationType = SNMPv3AuthType.None;
            AuthenticationPassword = string.Empty;
            PrivacyPassword = string.Empty;
            PrivacyKeyIsPassword = false;
            AuthenticationKeyIsPassword = false;
        }

        /// <summary>
        /// CopyFrom brings over the base fields, including ID and Owner. The v3 fields are then
        /// assigned one by one. Order is not copied.
        /// </summary>
        public SnmpCredentialsV3(SnmpCredentialsV3 src)
        {
            CopyFrom(src);
            UserName = src.UserName;
            Context = src.Context;
            PrivacyType = src.PrivacyType;
            AuthenticationType = src.AuthenticationType;
            AuthenticationPassword = src.AuthenticationPassword;
            PrivacyPassword = src.PrivacyPassword;
            PrivacyKeyIsPassword = src.PrivacyKeyIsPassword;
            AuthenticationKeyIsPassword = src.AuthenticationKeyIsPassword;
        }

        /// <summary>
        /// Requires an equal Name as well as equal v3 fields. Base fields such as ID, Description
        /// and Owner are not compared.
        /// </summary>
        public override bool Match(Credential otherCredential)
        {
            if (otherCredential == null)
                return false;
            if (!(otherCredential is SnmpCredentialsV3 otherV3Credential))
                return false;
            if (!string.Equals(Name, otherV3Credential.Name))
                return false;
            if (!EqualsToExcludingName(otherV3Credential))
                return false;
            return true;
        }

        /// <summary>
        /// Compares every v3 field, including both passwords, with string.Equals. This is ordinal
        /// and case-sensitive, and treats null and empty as different. The first mismatch returns
        /// false, and a null argument also gives false.
        /// </summary>
        public bool EqualsToExcludingName(SnmpCredentialsV3 otherCredential)
        {
            if (otherCredential == null)
                return false;
            if (!string.Equals(UserName, otherCredential.UserName))
                return false;
            if (!string.Equals(Context, otherCredential.Context))
                return false;
            if (PrivacyType != otherCredential.PrivacyType)
                return false;
            if (AuthenticationType != otherCredential.AuthenticationType)
                return false;
            if (!string.Equals(AuthenticationPassword, otherCredential.AuthenticationPassword))
                return false;
            if (!string.Equals(PrivacyPassword, otherCredential.PrivacyPassword))
                return false;
            if (PrivacyKeyIsPassword != otherCredential.PrivacyKeyIsPassword)
                return false;
            if (AuthenticationKeyIsPassword != otherCredential.AuthenticationKeyIsPassword)
                return false;
            return true;
        }
    }
}
