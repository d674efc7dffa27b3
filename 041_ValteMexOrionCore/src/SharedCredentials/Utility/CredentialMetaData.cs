/*
 * Records which properties of a credential type hold credential data, found by reflection when the
 * object is built. Each public or nonpublic instance property carrying a
 * CredentialPropertyAttribute is stored with its encryption flag, keyed by property name in sorted
 * order; a marked property lacking a public getter or setter makes construction throw
 * CredentialTypeInvalidException. EnumerateCredentialPropertyValues then reads those properties
 * from a credential and passes name, encryption flag and value to a callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ValteMex.Logging;
using ValteMex.Orion.Core.SharedCredentials.Exceptions;

namespace ValteMex.Orion.Core.SharedCredentials.Utility
{
    class CredentialMetaData
    {
        private static readonly Log _log = new Log();
        private readonly Type _type;
        /// <summary>
        /// Sorted by name, so enumeration order does not depend on reflection order; Add throws
        /// ArgumentException if two marked properties share a name.
        /// </summary>
        private readonly SortedList<String, CredentialPropertyMetaData> _properties = new SortedList<String, CredentialPropertyMetaData>();

        public CredentialMetaData(Type credentialType)
        {
            _type = credentialType;
            FindCredentialProperties(credentialType);
        }

        public Type Type
        {
            get { return _type; }
        }

        public ICollection<KeyValuePair<String, CredentialPropertyMetaData>> CredentialProperties
        {
            get { return _properties; }
        }

        /// <summary>
        /// Properties are visited in sorted name order, e.g. Password before Username, and each
        /// value is read through reflection from the given instance.
        /// </summary>
        public void EnumerateCredentialPropertyValues<TCredential>(TCredential credential, Action<String, Boolean, Object> enumeratedPropertyValue) where TCredential : Credential, new()
        {
            foreach (var propKey in CredentialProperties)
            {
                var value = propKey.Value.Property.GetValue(credential, null);
                _log.VerboseFormat("Enumerated credential property: {0} {1}", propKey.Key, propKey.Value.IsEncrypted ? "(Encrypted)" : "");
                enumeratedPropertyValue(propKey.Key, propKey.Value.IsEncrypted, value);
            }
        }

        private void FindCredentialProperties(Type credentialType)
        {
            foreach (var propInfo in credentialType.GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public))
            {
                DetermineIfCredentialProperty(propInfo);
            }
        }

        private void DetermineIfCredentialProperty(PropertyInfo propertyInfo)
        {
            _log.VerboseFormat("Determining if {0} is credential property", propertyInfo.Name);
            var credentialPropAttrib = ValidCredentialProperty(propertyInfo);
            if (credentialPropAttrib == null)
            {
                return;
            }
            // GetGetMethod and GetSetMethod without arguments return only public accessors, so a
            // marked property with a private setter, or a nonpublic one found by the flags above,
            // fails here.
            if (propertyInfo.GetGetMethod() == null || propertyInfo.GetSetMethod() == null)
            {
                var errorMessage = string.Format("The {0} credential property on the {1} class does not have a public getter and/or setter.",
                    propertyInfo.Name, propertyInfo.DeclaringType.FullName);
                _log.Error(errorMessage);
                throw new CredentialTypeInvalidException(errorMessage);
            }

            _properties.Add(propertyInfo.Name,
                new CredentialPropertyMetaData
                {
                    IsEncrypted = credentialPropAttrib.Encrypted,
                    Property = propertyInfo
                });
        }

        private CredentialPropertyAttribute ValidCredentialProperty(PropertyInfo propertyInfo)
        {
            // Inherited attributes count too; when several are present only the first is used.
            var attribs = Attribute.GetCustomAttributes(propertyInfo, typeof (CredentialPropertyAttribute), true);
            if(attribs == null || attribs.Length == 0)
            {
                _log.VerboseFormat("Property didn't contain any attributes. Type = {0}, Class Type = {1}, {2}", propertyInfo.PropertyType.FullName, propertyInfo.DeclaringType.FullName, propertyInfo.DeclaringType.Assembly.Location);
                return null;
            }
            return attribs.First() as CredentialPropertyAttribute;
        }
    }
}
