using System;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Orion.Licensing;
using ValteMex.Orion.Licensing.Emulation;
using ValteMex.Orion.Licensing.Services;
using Xunit;

namespace OrionLicensing.Tests
{
    public class LicenseManagerTests
    {
        [Fact]
        public void LicenseManagerWithoutTheOrionDatabase_ReportsNoLicence()
        {
            // No lease file on this machine, so the services come from the licence store kept in the
            // Orion database; the database that App.config names is not there, so the store reads as
            // corrupt and the manager reports no licence at all.
            var services = new OrionLicenseServiceSource().Services();
            Assert.True(services.GetService<ILicenseInventory>().IsCorrupt);

            var manager = new Gen3AdapterLicenseManager(services);
            Assert.Null(manager.GetLicense("Core", "2020.2", false, DateTime.Now));
            Assert.Null(manager.GetActiveLicenses(false));
        }

        [Fact]
        public void OrionLicenceServicesWithoutTheOrionDatabase_AreNotValidAndImportNothing()
        {
            // The services Services() takes when the Orion database holds a licence store: the
            // database is not there, so the store reads as corrupt, this machine's hardware is not
            // remembered in it, and an import is refused before it starts.
            var services = new OrionLicenseServiceSource().UsingGen4Only(new MachineConfiguration());
            Assert.Equal(LicenseServicesStatus.ContentCorruption, services.GetStatus());
            Assert.False(services.ValidateCurrentHardware());
            Assert.False(new Gen4Import(services).Preflight());
        }
    }
}
