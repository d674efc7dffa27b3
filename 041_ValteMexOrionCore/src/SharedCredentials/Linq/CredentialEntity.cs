using System.Linq;

namespace ValteMex.Orion.Core.SharedCredentials.Linq
{
    /// <summary>
    /// A row of dbo.Credential with its dbo.CredentialProperty rows, as read by DatabaseProxy and
    /// kept in CredentialCache.
    /// </summary>
    internal class CredentialEntity
    {
        public CredentialEntity(Credential credential)
        {
            ID = credential.ID;
            Name = credential.Name;
            Description = credential.Description;
            CredentialType = credential.CredentialType;
            CredentialOwner = credential.CredentialOwner;
            Properties = new CredentialPropertyEntity[0];
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string CredentialType { get; set; }
        public string CredentialOwner { get; set; }
        public CredentialPropertyEntity[] Properties { get; set; }
    }

    /// <summary>
    /// A row of dbo.CredentialProperty: the stripped-XML value, encrypted when Encrypted is set.
    /// </summary>
    internal class CredentialPropertyEntity
    {
        public CredentialPropertyEntity(CredentialProperty property)
        {
            Name = property.Name;
            Value = property.Value;
            Encrypted = property.Encrypted;
        }

        public string Name { get; set; }
        public string Value { get; set; }
        public bool Encrypted { get; set; }
    }
}
