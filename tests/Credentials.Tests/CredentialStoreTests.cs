using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using ValteMex.Orion.Core.SharedCredentials.Exceptions;
using ValteMex.Orion.Core.SharedCredentials.Linq;
using Credential = ValteMex.Orion.Core.SharedCredentials.Credential;
using ValteMex.Orion.Core.SharedCredentials.Utility;
using ValteMex.Orion.Security;
using ValteMex.Orion.Security.KeyManagement;
using Xunit;

namespace Credentials.Tests
{
    public class CredentialStoreTests
    {
        private readonly ICryptoHelper _crypto = new CryptoHelper();
        private readonly StoredRows _store = new StoredRows();

        /// <summary>
        /// The host's part: the configuration wizard stores the machine's CryptoHelper key once.
        /// </summary>
        static CredentialStoreTests()
        {
            var keyFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", "KeyStorage", "CryptoHelper", "default.dat");
            if (!File.Exists(keyFile))
            {
                var key = new byte[32];
                RandomNumberGenerator.Create().GetBytes(key);
#pragma warning disable 618
                new FileKeyManager().StoreKey(1, key);
#pragma warning restore 618
            }
        }

        /// <summary>
        /// Writes the rows that DatabaseProxy.InsertCredential sends to dbo.Credential and
        /// dbo.CredentialProperty: each credential property as DetermineDatabaseValue gives it.
        /// </summary>
        private void Store<T>(int id, string owner, T credential) where T : Credential, new()
        {
            var serializers = new XmlStrippedSerializerCache();
            var row = new CredentialEntity(new ValteMex.Orion.Core.SharedCredentials.Linq.Credential
            {
                ID = id, Name = credential.Name, Description = credential.Description,
                CredentialType = typeof(T).FullName, CredentialOwner = owner
            });
            row.Properties = new CredentialMetaDataCache().GetCredentialMetaData<T>().CredentialProperties
                .Select(p =>
                {
                    var value = DatabaseProxy.DetermineDatabaseValue(p.Value.IsEncrypted, p.Value.Property.GetValue(credential, null), serializers, _crypto);
                    return new CredentialPropertyEntity(new CredentialProperty
                        { CredentialID = id, Name = p.Key, Value = value.IsNull ? null : value.Value, Encrypted = p.Value.IsEncrypted });
                }).ToArray();
            _store.Rows.Add(row);
        }

        private CredentialProvider Provider => new CredentialProvider(new ReadOnlyCredentialDAL(_store, _crypto));

        [Fact]
        public void SnmpV3CredentialIsStoredEncryptedAndReadBack()
        {
            var stored = new SnmpCredentialsV3
            {
                Name = "core switches", UserName = "monitor", Context = "ctx",
                AuthenticationType = SNMPv3AuthType.SHA256, AuthenticationPassword = "auth-secret",
                PrivacyType = SNMPv3PrivacyType.AES128, PrivacyPassword = "priv-secret"
            };
            Store(7, "Orion", stored);

            var row = _store.Rows.Single().Properties;
            Assert.True(row.Single(p => p.Name == "AuthenticationPassword").Encrypted);
            Assert.DoesNotContain("auth-secret", row.Single(p => p.Name == "AuthenticationPassword").Value);
            Assert.Equal("<string>monitor</string>", row.Single(p => p.Name == "UserName").Value);

            var read = Provider.GetCredential<SnmpCredentialsV3>("Orion", 7);
            Assert.Equal(7, read.ID);
            Assert.Equal("Orion", read.Owner);
            Assert.True(read.EqualsToExcludingName(stored));
            Assert.Equal("auth-secret", read.AuthenticationPassword);
            Assert.Equal(SnmpAuthenticationLevel.AuthPriv, read.AuthenticationLevel);
            Assert.False(read.IsBroken);
        }

        [Fact]
        public void OrchestratorApiKeyIsReadByIdAlone()
        {
            Store(3, "Orion.Orchestrators", new ApiKeyCredential("k-123", "X-Api-Key") { Name = "ApiAccess" });

            var read = Provider.GetCredential<ApiKeyCredential>(3);

            Assert.Equal("k-123", read.ApiKey);
            Assert.Equal("X-Api-Key", read.ApiKeyName);
            Assert.True(read.Match(new ApiKeyCredential("k-123")));
            Assert.Throws<CredentialNotFoundException>(() => Provider.GetCredential<UsernamePasswordCredential>(3));
        }

        [Fact]
        public void DerivedTypesAreRebuiltByTheirStoredTypeOrRefused()
        {
            Store(5, "Orion", new SnmpCredentialsV2 { Name = "public", Community = "public" });

            var read = Provider.GetCredential<SnmpCredentials>("Orion", 5, false, true);
            Assert.Equal("public", Assert.IsType<SnmpCredentialsV2>(read).Community);

            var ex = Assert.Throws<CredentialNotFoundException>(() => Provider.GetCredential<SnmpCredentialsV3>("Orion", 5, false, true));
            Assert.Contains("could not be cast to the requested type of " + typeof(SnmpCredentialsV3).FullName, ex.Message);
        }

        [Fact]
        public void UndecryptableSecretFailsTheReadUnlessErrorsAreIgnored()
        {
            Store(9, "Orion", new UsernamePasswordCredential { Name = "proxy", Username = "u", Password = "p" });
            _store.Rows.Single().Properties.Single(p => p.Name == "Password").Value = "-not encrypted here";

            Assert.Throws<CredentialStorageCorruptException>(() => Provider.GetCredential<UsernamePasswordCredential>("Orion", 9));

            var broken = Provider.GetCredential<UsernamePasswordCredential>("Orion", 9, true);
            Assert.True(broken.IsBroken);
            Assert.Equal("u", broken.Username);
            Assert.Null(broken.Password);
        }

        /// <summary>
        /// The rows of dbo.Credential/dbo.CredentialProperty, filtered as DatabaseProxy's queries
        /// filter them.
        /// </summary>
        private class StoredRows : IDatabaseProxy
        {
            public readonly List<CredentialEntity> Rows = new List<CredentialEntity>();

            private IEnumerable<CredentialEntity> Of(string owner, Type type) =>
                Rows.Where(r => (string.IsNullOrEmpty(owner) || r.CredentialOwner == owner) && (type == null || r.CredentialType == type.FullName));

            public CredentialEntity GetCredential(string owner, Type credentialType, int credentialId) => Of(owner, credentialType).FirstOrDefault(r => r.ID == credentialId);
            public CredentialEntity GetCredential(string owner, int credentialId) => Of(owner, null).FirstOrDefault(r => r.ID == credentialId);
            public IEnumerable<CredentialEntity> GetCredentials(Type credentialType, string owner) => Of(owner, credentialType).ToArray();
            public IEnumerable<CredentialEntity> GetCredentials(string owner) => Of(owner, null).ToArray();
            public IEnumerable<CredentialEntity> GetCredentials(Type credentialType, string owner, string name, bool includeDerivedTypes) =>
                Of(owner, includeDerivedTypes ? null : credentialType).Where(r => r.Name == name).ToArray();
            public IEnumerable<CredentialEntity> GetCredentialNames(Type credentialType, string owner) => Of(owner, credentialType).ToArray();
            public IEnumerable<CredentialEntity> GetCredentials(string owner, Type credentialType, IEnumerable<int> credentialIds) =>
                Of(owner, credentialType).Where(r => credentialIds == null || credentialIds.Contains(r.ID)).ToArray();
            public IEnumerable<CredentialEntity> GetCredentials(string owner, IEnumerable<int> credentialIds) => GetCredentials(owner, null, credentialIds);
            public IEnumerable<CredentialEntity> GetAllCredentials() => Rows.ToArray();
            public void InsertCredential<TCredential>(string owner, TCredential credential, CredentialMetaData credentialMetaData, XmlStrippedSerializerCache serializerCache, ICryptoHelper cryptoHelper) where TCredential : Credential, new() => throw new NotSupportedException();
            public void UpdateCredential<TCredential>(string owner, TCredential credential, CredentialMetaData credentialMetaData, XmlStrippedSerializerCache serializerCache, ICryptoHelper cryptoHelper) where TCredential : Credential, new() => throw new NotSupportedException();
        }
    }
}
