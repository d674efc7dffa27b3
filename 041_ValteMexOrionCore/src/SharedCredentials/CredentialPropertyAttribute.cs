/*
 * Marks a property as a credential property. Encrypted defaults to false and is turned on per
 * property, as with the SnmpCredentialsV3 passwords. PositionalString can be set only by the
 * attribute itself.
 */
using System;

namespace ValteMex.Orion.Core.SharedCredentials
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class CredentialPropertyAttribute : Attribute
    {
        public CredentialPropertyAttribute()
        {
            Encrypted = false;
        }

        public string PositionalString { get; private set; }
        public bool Encrypted { get; set; }
    }
}
