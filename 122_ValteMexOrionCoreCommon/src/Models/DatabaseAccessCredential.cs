/*
 * Serializable data contract holding a database login, its password in the field named as
 * encrypted, and the credential type.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [DataContract(Name = "DatabaseAccessCredential", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class DatabaseAccessCredential
    {
        [DataMember]
        public string Login { get; set; }

        [DataMember]
        public string EncryptedPassword { get; set; }

        [DataMember]
        public DatabaseAccessCredentialType CredentialType { get; set; }
    }
}
