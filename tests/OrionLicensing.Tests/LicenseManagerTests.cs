using System;
using System.Security.Claims;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Orion.Licensing;
using ValteMex.Orion.Licensing.Emulation;
using ValteMex.Orion.Licensing.Services;
using Xunit;
using LeasedLicense = ValteMex.Orion.Licensing.LocalLeases.LicenseDetail;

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

        private static License CommercialNpm() => new License(new LeasedLicense
            {
                ProductName = "NPM", LicenseVersion = 2020, LicenseType = ValteMex.Licensing.Gen4.Models.LicenseType.Commercial,
                ActivationKey = "NPM-2020", Expiration = DateTime.MaxValue
            }, new Version(2020, 2), Array.Empty<ILicenseConsumer>());

        [Fact]
        public void StoreAssignsAModuleLicenceAndReportsItInTheContract()
        {
            var license = CommercialNpm();
            var server = new OrionServer(1, "orion-main", OrionServerType.MainPoller);
            var store = new LicenseStore(new[] { license }, Array.Empty<OrionPool>(), new[] { server }, InternalPrincipal.System);

            store.AssignAlsoTo(license, server);

            var reported = store.FindOneLicense(license).ToContract();
            Assert.Equal(ValteMex.Orion.Licensing.Contract.LicenseType.Commercial, reported.LicenseType);
            Assert.Equal("SERVER:1", Assert.Single(reported.AssignedTo).Id);

            // Assigning it to nobody revokes it from the server again.
            store.AssignExactlyTo(license, Array.Empty<ILicenseConsumerIdentity>());
            Assert.Empty(store.FindOneLicense(license).AssignedTo);
            Assert.Empty(server.GetLicenseInventory());
        }

        [Fact]
        public void StoreRefusesAssignmentsByAnOutsidePrincipal()
        {
            var license = CommercialNpm();
            var server = new OrionServer(1, "orion-main", OrionServerType.MainPoller);
            var outsider = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "web user") }, "web"));
            var store = new LicenseStore(new[] { license }, Array.Empty<OrionPool>(), new[] { server }, outsider);

            var ex = Assert.Throws<AuthorizationException>(() => store.AssignAlsoTo(license, server));
            Assert.Equal("The principal 'web user' is invalid.", ex.Message);
            Assert.False(store.HasChanges);
        }
    }
}
