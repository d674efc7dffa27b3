using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.SharedCredentials.Exceptions;
using ValteMex.Orion.Core.SharedCredentials.Linq;
using ValteMex.Orion.Security;

namespace ValteMex.Orion.Core.SharedCredentials.Utility
{
    /// <summary>
    /// Turns stored credential rows back into typed credentials: the type is taken from the row
    /// (or is TCredential itself), each stored property is decrypted when marked so and read from
    /// its stripped XML into the property of the same name.
    /// </summary>
    internal class ReflectionHelper
    {
        private static readonly Log _log = new Log();
        private readonly CredentialMetaDataCache _credentialMetaDataCache;
        private readonly ICryptoHelper _cryptoHelper;

        public ReflectionHelper(CredentialMetaDataCache credentialMetaDataCache, ICryptoHelper cryptoHelper)
        {
            _credentialMetaDataCache = credentialMetaDataCache ?? throw new ArgumentNullException(nameof(credentialMetaDataCache));
            _cryptoHelper = cryptoHelper ?? throw new ArgumentNullException(nameof(cryptoHelper));
        }

        /// <summary>
        /// Rows whose type is unknown or not a TCredential are skipped. A property that fails to
        /// decrypt throws CredentialStorageCorruptException, or with ignoreDecryptErrors is left
        /// unset and the credential is marked IsBroken. With decrypt false encrypted properties
        /// are left unset.
        /// </summary>
        public IEnumerable<TCredential> ConstructCredentials<TCredential>(string owner, IEnumerable<CredentialEntity> entities,
            XmlStrippedSerializerCache serializerCache, bool ignoreDecryptErrors, bool includeDerivedTypes, bool decrypt = true)
            where TCredential : Credential
        {
            var credentials = new List<TCredential>();
            foreach (var entity in entities ?? Enumerable.Empty<CredentialEntity>())
            {
                var type = includeDerivedTypes ? FindType(entity.CredentialType) : typeof(TCredential);
                if (type == null || type.IsAbstract || !typeof(TCredential).IsAssignableFrom(type))
                {
                    _log.WarnFormat("Credential ID = {0} of type {1} is not a {2}", entity.ID, entity.CredentialType, typeof(TCredential).FullName);
                    continue;
                }

                var credential = (TCredential)Activator.CreateInstance(type);
                credential.ID = entity.ID;
                credential.Name = entity.Name;
                credential.Description = entity.Description;
                credential.Owner = entity.CredentialOwner ?? owner;

                var properties = _credentialMetaDataCache.GetCredentialMetaData(type).CredentialProperties
                    .ToDictionary(p => p.Key, p => p.Value);
                foreach (var storedProperty in entity.Properties ?? new CredentialPropertyEntity[0])
                {
                    if (storedProperty.Value == null || !properties.TryGetValue(storedProperty.Name, out var property))
                        continue;

                    var xml = storedProperty.Value;
                    if (storedProperty.Encrypted)
                    {
                        if (!decrypt)
                            continue;
                        try
                        {
                            xml = _cryptoHelper.Decrypt(xml);
                        }
                        catch (Exception ex)
                        {
                            var message = string.Format("Unable to decrypt property {0} of credential ID = {1}", storedProperty.Name, entity.ID);
                            _log.Error(message, ex);
                            if (!ignoreDecryptErrors)
                                throw new CredentialStorageCorruptException(message, ex);
                            credential.IsBroken = true;
                            continue;
                        }
                    }

                    var value = serializerCache.GetSerializer(property.Property.PropertyType).DeserializeFromStrippedXml(xml);
                    property.Property.SetValue(credential, value, null);
                }

                credentials.Add(credential);
            }

            return credentials;
        }

        /// <summary>
        /// Stored types are full names without an assembly, so every loaded assembly is searched.
        /// </summary>
        private static Type FindType(string typeName)
        {
            return Type.GetType(typeName)
                ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
        }
    }
}
