using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using ValteMex.Orion.Core.SharedCredentials.Exceptions;
using ValteMex.Orion.Core.SharedCredentials.Linq;
using ValteMex.Orion.Core.SharedCredentials.Utility;
using ValteMex.Orion.Security;
using ValteMex.Orion.Security.KeyManagement;
using Xunit;
using Credential = ValteMex.Orion.Core.SharedCredentials.Credential;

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

        private CredentialManager Manager => new CredentialManager(_store, _crypto);

        [Fact]
        public void OrchestratorApiKeyIsAddedReadByIdAndUpdated()
        {
            var manager = Manager;
            var credential = new ApiKeyCredential("k-123", "X-Api-Key") { Name = "ApiAccess" };
            manager.AddCredential("Orion.Orchestrators", credential);

            Assert.True(credential.ID.HasValue);
            var stored = _store.Rows.Single().Properties.Single(p => p.Name == "ApiKey");
            Assert.True(stored.Encrypted);
            Assert.DoesNotContain("k-123", stored.Value);

            var read = manager.GetCredential<ApiKeyCredential>(credential.ID.Value);
            Assert.Equal("Orion.Orchestrators", read.Owner);
            Assert.Equal("X-Api-Key", read.ApiKeyName);
            Assert.True(read.Match(credential));

            read.ApiKey = "k-456";
            manager.UpdateCredential("Orion.Orchestrators", read);
            Assert.Equal("k-456", manager.GetCredential<ApiKeyCredential>(credential.ID.Value).ApiKey);

            Assert.Throws<ExistingCredentialInsertedException>(() => manager.AddCredential("Orion.Orchestrators", read));
            Assert.Throws<CredentialNotFoundException>(() => manager.GetCredential<UsernamePasswordCredential>(credential.ID.Value));

            manager.DeleteCredential("Orion.Orchestrators", credential.ID.Value);
            Assert.Empty(_store.Rows);
        }

        [Fact]
        public void SnmpV3CredentialIsStoredEncryptedAndReadBack()
        {
            var stored = new SnmpCredentialsV3
            {
                Name = "core switches", UserName = "monitor", Context = "ctx",
                AuthenticationType = SNMPv3AuthType.SHA256, AuthenticationPassword = "auth-secret",
                PrivacyType = SNMPv3PrivacyType.AES128, PrivacyPassword = "priv-secret"
            };
            Manager.AddCredential("Orion", stored);

            var row = _store.Rows.Single().Properties;
            Assert.DoesNotContain("auth-secret", row.Single(p => p.Name == "AuthenticationPassword").Value);
            Assert.Equal("<string>monitor</string>", row.Single(p => p.Name == "UserName").Value);

            var read = Manager.GetCredentials<SnmpCredentialsV3>("Orion", "core switches").Single();
            Assert.True(read.EqualsToExcludingName(stored));
            Assert.Equal("auth-secret", read.AuthenticationPassword);
            Assert.Equal(SnmpAuthenticationLevel.AuthPriv, read.AuthenticationLevel);
            Assert.False(read.IsBroken);
        }

        [Fact]
        public void DerivedTypesAreRebuiltByTheirStoredTypeOrRefused()
        {
            var v2 = new SnmpCredentialsV2 { Name = "public", Community = "public" };
            Manager.AddCredential("Orion", v2);

            var read = Manager.GetCredential<SnmpCredentials>("Orion", v2.ID.Value, false, true);
            Assert.Equal("public", Assert.IsType<SnmpCredentialsV2>(read).Community);

            var ex = Assert.Throws<CredentialNotFoundException>(() => Manager.GetCredential<SnmpCredentialsV3>("Orion", v2.ID.Value, false, true));
            Assert.Contains("could not be cast to the requested type of " + typeof(SnmpCredentialsV3).FullName, ex.Message);
        }

        [Fact]
        public void StoredContentCredentialNoLongerMatchesOnceItsContentChanges()
        {
            var credential = new UsernamePasswordCredentialWithContent("admin", "secret", "key-one") { Name = "api" };
            Manager.AddCredential("Orion", credential);
            ICredentialMatch edited = new UsernamePasswordCredentialWithContent("admin", "secret", "key-two");
            ICredentialMatch unchanged = new UsernamePasswordCredentialWithContent("admin", "secret", "key-one");

            var stored = Manager.GetCredential<UsernamePasswordCredentialWithContent>(credential.ID.Value);

            Assert.False(edited.Match(stored));
            Assert.True(unchanged.Match(stored));
        }

        [Fact]
        public void UndecryptableSecretFailsTheReadUnlessErrorsAreIgnored()
        {
            var credential = new UsernamePasswordCredential { Name = "proxy", Username = "u", Password = "p" };
            Manager.AddCredential("Orion.HttpProxy", credential);
            _store.Rows.Single().Properties.Single(p => p.Name == "Password").Value = "-not encrypted here";

            Assert.Throws<CredentialStorageCorruptException>(() => Manager.GetCredential<UsernamePasswordCredential>("Orion.HttpProxy", credential.ID.Value));

            var broken = ((CredentialProvider)Manager).GetCredential<UsernamePasswordCredential>("Orion.HttpProxy", credential.ID.Value, true);
            Assert.True(broken.IsBroken);
            Assert.Equal("u", broken.Username);
            Assert.Null(broken.Password);
        }

        [Fact]
        public void CachedNameLookupMatchesTheWholeNameAsTheDatabaseDoes()
        {
            Manager.AddCredential("Orion", new SnmpCredentialsV2 { Name = "public", Community = "public" });
            Manager.AddCredential("Orion", new SnmpCredentialsV2 { Name = "public backup", Community = "backup" });
            // The host's part: the cache loads from this store in place of the database.
            var proxyField = typeof(CredentialCache).GetField("_databaseProxy", BindingFlags.NonPublic | BindingFlags.Static);
            proxyField.SetValue(null, _store);
            SharedCredentialsSettings.Instance.SharedCredentialCacheEnabled = true;
            try
            {
                CredentialCache.ClearCache();
                var found = new DatabaseProxy().GetCredentials(typeof(SnmpCredentialsV2), "Orion", "public", false);
                Assert.Equal(new[] { "public" }, found.Select(c => c.Name));
            }
            finally
            {
                CredentialCache.ClearCache();
                SharedCredentialsSettings.Instance.SharedCredentialCacheEnabled = false;
                proxyField.SetValue(null, null);
            }
        }

        /// <summary>
        /// dbo.Credential and dbo.CredentialProperty: rows written with the values DatabaseProxy
        /// gives its SQL parameters, and filtered as its queries filter them.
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
            public void DeleteCredential(string owner, int credentialId) => Rows.RemoveAll(r => r.CredentialOwner == owner && r.ID == credentialId);

            public void InsertCredential<TCredential>(string owner, TCredential credential, CredentialMetaData credentialMetaData, XmlStrippedSerializerCache serializerCache, ICryptoHelper cryptoHelper) where TCredential : Credential, new()
            {
                credential.ID = Rows.Count + 1;
                credential.Owner = owner;
                Rows.Add(new CredentialEntity(new ValteMex.Orion.Core.SharedCredentials.Linq.Credential { ID = credential.ID.Value, CredentialOwner = owner, CredentialType = credentialMetaData.Type.FullName }));
                UpdateCredential(owner, credential, credentialMetaData, serializerCache, cryptoHelper);
            }

            public void UpdateCredential<TCredential>(string owner, TCredential credential, CredentialMetaData credentialMetaData, XmlStrippedSerializerCache serializerCache, ICryptoHelper cryptoHelper) where TCredential : Credential, new()
            {
                var row = GetCredential(owner, credentialMetaData.Type, credential.ID.Value);
                row.Name = credential.Name;
                row.Description = credential.Description;
                row.Properties = credentialMetaData.CredentialProperties.Select(p =>
                {
                    var value = DatabaseProxy.DetermineDatabaseValue(p.Value.IsEncrypted, p.Value.Property.GetValue(credential, null), serializerCache, cryptoHelper);
                    return new CredentialPropertyEntity(new CredentialProperty { CredentialID = row.ID, Name = p.Key, Value = value.IsNull ? null : value.Value, Encrypted = p.Value.IsEncrypted });
                }).ToArray();
            }
        }
    }
}
