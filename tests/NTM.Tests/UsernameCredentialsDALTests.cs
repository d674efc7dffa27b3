using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Data.DAL.Credentials.Contracts;
using ValteMex.NTM.Data.Storages;
using Xunit;

namespace NTM.Tests
{
    public class UsernameCredentialsDALTests : IDisposable
    {
        private readonly string _mapFile = Path.Combine(Path.GetTempPath(), "ntm-map-" + Guid.NewGuid().ToString("N") + ".ntm");

        public void Dispose()
        {
            File.Delete(_mapFile);
        }

        [Fact]
        public void UpdatingTheNonVimCredentialKeepsTheVimCredentialOfTheSameName()
        {
            using (var provider = new SQLiteConnectionProvider(_mapFile, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "NTMMap.sql"), () => null))
            {
                provider.CreateTargetDatabase();
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));
                var accessor = factory.GetDataAccessor<IUsernamePasswordDataAccessor>();

                accessor.StoreUsernameCredentials(new List<UsernameCredentials> { new UsernameCredentials { Name = "lab", Username = "vcenter", Password = "one", IsVimCredential = true } });
                accessor.StoreUsernameCredentials(new List<UsernameCredentials> { new UsernameCredentials { Name = "lab", Username = "admin", Password = "two", IsVimCredential = false } });
                accessor.StoreUsernameCredentials(new List<UsernameCredentials> { new UsernameCredentials { Name = "lab", Username = "root", Password = "three", IsVimCredential = false } });

                Assert.Equal("vcenter", accessor.GetCredentialByName("lab", true).Username);
                Assert.Equal("root", accessor.GetCredentialByName("lab", false).Username);
            }
        }
    }
}
