/*
 * Describes an SMTP server entry with its address, port, SSL flag, credentials and protection
 * fields, serializable by data contract and by Json.NET. Credentials returns the current
 * credential, or else the one read through the legacy "Credentials" member; the legacy property
 * itself always serializes as null. Equality and hashing cover the address, port and SSL flag, and
 * add credentials and protection data only when credentials are present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [DataContract(Name = "SmtpServer", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class SmtpServer
    {
        private Credential smtpCredentials;

        /// <summary>
        /// Set only through the LegacyCredentials setter, and read only as the fallback in
        /// Credentials.
        /// </summary>
        private SmtpServerCredential legacyCredentials;

        [DataMember]
        public int ServerID { get; set; }
        [DataMember]
        public int BackupServerID { get; set; }
        [DataMember]
        public string Address { get; set; }
        [DataMember]
        public int Port { get; set; }
        [DataMember(Name = "Credentials")]
        [Obsolete("This property is obsolete and is present for backward compatibility purpose only. Use Credentials instead.", false)]
        public SmtpServerCredential LegacyCredentials
        {
            get { return null; }
            set { legacyCredentials = value; }
        }

        [JsonConverter(typeof(SmtpServerCredentialConverter))]
        [DataMember(Name = "SmtpCredentials")]
        public Credential Credentials
        {
            get { return smtpCredentials ?? legacyCredentials; }
            set { smtpCredentials = value; }
        }

        public bool AreCredentialsProtected
        {
            get
            {
                if (string.IsNullOrEmpty(this.ProtectionHash))
                {
                    // When there is no hash, protection still counts as present if at least one
                    // ProtectionData value is non-empty; e.g. {k:""} gives false and {k:"x"} gives
                    // true.
                    return this.ProtectionData != null && this.ProtectionData.Where(x => !string.IsNullOrEmpty(x.Value)).Any();
                }
                return true;
            }
        }

        [DataMember]
        public string ProtectionHash { get; set; }

        [DataMember]
        public string ProtectionIV { get; set; }

        [DataMember]
        public Dictionary<string, string> ProtectionData { get; set; }


        [DataMember]
        public bool IsDefault { get; set; }

        [DataMember]
        public bool EnableSSL { get; set; }

        public SmtpServer()
        {
            // DataContractSerializer does not run constructors, so this default of 25 applies to
            // new objects and Json.NET reads, while data-contract reads take the port from the
            // payload.
            Port = 25;
        }

        public override bool Equals(object obj)
        {
            SmtpServer target = obj as SmtpServer;
            if (target == null)
                return false;
            if(!(Address.Equals(target.Address) && Port.Equals(target.Port) && EnableSSL.Equals(target.EnableSSL)))
                return false;
            // When both credentials are null the servers are equal without any check of the
            // protection fields.
            if (Credentials == null && target.Credentials == null)
                return true;
            if(!(Credentials != null && target.Credentials != null))
                return false;
            if(!(Credentials.Equals(target.Credentials)
                && string.Equals(ProtectionHash, target.ProtectionHash)
                && string.Equals(ProtectionIV, target.ProtectionIV)))
            {
                return false;
            }
            // ProtectionData matches when both are null, or when both have the same count and
            // every key maps to the same string; e.g. {a:"1"} against {b:"1"} fails on the missing
            // key.
            if ((ProtectionData == null && target.ProtectionData == null)
                || (ProtectionData != null && target.ProtectionData != null &&
                ProtectionData.Count == target.ProtectionData.Count &&
                !ProtectionData.Where(x => !target.ProtectionData.ContainsKey(x.Key) || !string.Equals(x.Value, target.ProtectionData[x.Key])).Any()))
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Credentials and the protection fields contribute to the hash only when credentials
            // are present; the other parts are combined with XOR.
            if (Credentials == null)
            {
                return Address.GetHashCode() ^
                       Port.GetHashCode() ^
                       EnableSSL.GetHashCode();
            }
            // Only the count of ProtectionData is hashed, which still agrees with Equals because
            // equal dictionaries have equal counts.
            return Address.GetHashCode() ^
                   Port.GetHashCode() ^
                   EnableSSL.GetHashCode() ^
                   Credentials.GetHashCode() ^
                   (ProtectionHash != null ? ProtectionHash.GetHashCode() : 0) ^
                   (ProtectionIV != null ? ProtectionIV.GetHashCode() : 0) ^
                   (ProtectionData != null ? ProtectionData.Count.GetHashCode() : 0);
        }
    }
}
