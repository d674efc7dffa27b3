/*
 * Abstract base for SNMP credentials, adding a settable Order and an abstract Match to the
 * inherited Credential fields. Version is None unless a subclass overrides it. Order has no
 * DataMember attribute, so data-contract serialization leaves it out.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Core.Models.Credentials
{
    [Serializable]
    [DataContract(Name = "SnmpCredentials", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public abstract class SnmpCredentials : Credential, IOrderedCredential, ICredentialMatch
    {
        public virtual SNMPVersion Version => SNMPVersion.None;

        public int Order { get; set; }

        protected SnmpCredentials()
        {
        }

        public abstract bool Match(Credential otherCredential);
    }
}
