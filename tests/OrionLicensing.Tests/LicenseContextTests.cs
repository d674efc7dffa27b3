using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Feature.Client.Orion;
using ValteMex.Orion.Feature.Client.Service;
using ValteMex.Orion.Licensing.LocalLeases;
using Xunit;

namespace OrionLicensing.Tests
{
    public class LicenseContextTests
    {
        // The host's part: the Windsor installer hands the factory the package type read from the
        // core settings and the lease reader that 039 creates over the lease file.
        private sealed class AdditionalPollerPackage : IOrionPackageTypeProvider
        {
            public PackageType GetOrionPackageType() => PackageType.AdditionalPoller;
        }

        private sealed class TempLeaseFile : ILeaseStoreFile
        {
            private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            public string GetMachineStorePath() => path;
            public bool Exists() => File.Exists(path);
            public Stream OpenRead() => File.OpenRead(path);
            public Stream OpenWrite() => File.Create(path);
        }

        [Fact]
        public void AdditionalPollerWithOnlyAnExpiredCoreLease_GetsTheFreePollerContext()
        {
            var file = new TempLeaseFile();
            try
            {
                var now = DateTime.UtcNow;
                new FileBasedLeaseRepository(file).Save(new LeasePackage
                {
                    IssuedTo = new MachineIdentity { OrionServerId = 2, HostName = "orion-ape" },
                    IssuedOnUtc = now.AddDays(-10),
                    Leases = new List<LicenseLease>
                    {
                        new LicenseLease { ValidFromUtc = now.AddDays(-10), ValidToUtc = now.AddDays(-1), License = new LicenseDetail { ProductName = "Core", LicenseVersion = 2020 } }
                    }
                });

                IOrionServerLicenseContextProvider provider = new OrionServerLicenseContextProviderFactory(new AdditionalPollerPackage(), new LocalLeaseReader(file)).GetLicenseContextProvider();

                Assert.Equal(OrionServerLicenseContext.FreePollerLicenseContext, provider.GetCurrentOrionServerLicenseContext());
            }
            finally
            {
                File.Delete(file.GetMachineStorePath());
            }
        }
    }
}
