using System;
using System.IO;
using System.Linq;
using ValteMex.Licensing.Gen4;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Licensing.Gen4.UI;
using ValteMex.Licensing.Gen4.UI.ActivationWizardScenes;
using ValteMex.Licensing.Gen4.Umid;
using ValteMex.Licensing.Gen4.Utils;
using Xunit;

namespace LicensingGen4.Tests
{
    public class LicensingGen4Tests
    {
        // The licensing web service: the stand-in on this machine, which refuses every request.
        private static readonly Stubs.LicensingServer Server = new Stubs.LicensingServer(0).Start();

        static LicensingGen4Tests()
        {
            Environment.SetEnvironmentVariable("SW_LICENSING_ENDPOINT", Server.Url);
        }

        [Fact]
        public void EmptyStoreHoldsNoLicenses()
        {
            var services = new LicenseServiceSource().Services();
            Assert.False(services.GetService<ILicenseStore>().PrimaryStore.IsCorrupt);
            Assert.Empty(services.GetService<ILicenseInventory>().GetLicenses());
        }

        [Fact]
        public void StoreFileWithNoRecordedHashIsCorrupt()
        {
            var ancillary = new FileAncillaryStore(new MemoryAncillaryPersistence());
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cfg");
            try
            {
                using (var store = new FilePrimaryStore(null, ancillary, null, path, null))
                    Assert.True(store.Initialize() && store.Save());
                using (var store = new FilePrimaryStore(null, ancillary, null, path, null))
                    Assert.True(store.Initialize());

                ancillary.StoreHash = null;
                using (var store = new FilePrimaryStore(null, ancillary, null, path, null))
                {
                    Assert.False(store.Initialize());
                    Assert.True(store.IsCorrupt);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        // The ancillary store's settings kept in memory, in place of its file under CommonApplicationData.
        private class MemoryAncillaryPersistence : IFileAncillaryStorePersistence
        {
            private FileAncillaryStoreSettings settings = new FileAncillaryStoreSettings();
            public void Delete() => settings = new FileAncillaryStoreSettings();
            public bool Exists() => true;
            public FileAncillaryStoreSettings LoadSettings() => settings;
            public void SaveSettings(FileAncillaryStoreSettings value) => settings = value;
        }

        [Fact]
        public void OfflineActivationStringIsBoundToThisMachine()
        {
            var key = new LicenseServiceSource().Services().GetService<IOfflineManagement>().GetOfflineKey("Orion");

            // Serials of this store are not in the 128-bit form, so the key stays in Base64 form.
            var classic = UmidToolkit.TrimAndRemoveBrackets(key);
            Assert.Equal(ActivationValidator.CheckResult.VALID, ActivationValidator.CheckMachineInfo(classic));
            var serial = Convert.FromBase64String(classic.Split(':')[0]);
            Assert.Equal(new DefaultHardwareDetails().PrimaryKey.Take(4), serial.Skip(NodeLock.Serial128HSFirstByte).Take(4));
        }

        [Fact]
        public void ActivationWizardReachesTheServiceRefusal()
        {
            var services = new LicenseServiceSource().Services();
            var inventory = services.GetService<ILicenseInventory>();
            var product = inventory.Initialize("Gen4TestProduct", 1, new ProductDetails { PrepareForNoEvalActivate = true });
            var version = inventory.ManageProductVersionDetails(product);
            version.Rtm = new DateTime(2020, 1, 1);
            version.Version = new Version(1, 0, 0, 0);
            var parameters = new ActivationParameters { ProductName = "Gen4TestProduct", LicenseVersion = 1, ActivationKey = "TEST-KEY" };

            using (var form = new wizardForm(services, parameters))
            {
                form.Show();
                var registration = new UserRegistration(services, parameters);
                form.DisplayScene(registration);
                form.DisplayScene(registration.GetNextScene());
                form.Close();
            }

            Assert.False(parameters.Success);
            // The stand-in's SOAP fault, as the code reports a fault of the service.
            Assert.Equal("Unable to connect to the ValteMex licensing server.", parameters.ActivationResultErrorMessage);
        }

        [Theory]
        [InlineData(0, "VALID")]
        [InlineData(5, "TYPO")]
        [InlineData(-1, "MACHINEKEYLENGTH")]
        public void MachineInfoChecksumCatchesTypos(int change, string expected)
        {
            var serial = Convert.ToBase64String(new NodeLock(new DefaultHardwareDetails()).GetSerialNumber());
            var info = serial + ActivationValidator.MACHINE_INFO_SEPARATOR + Convert.ToBase64String(ActivationValidator.ComputeMachineInfoChecksum(serial));
            if (change > 0)
                info = info.Substring(0, change) + (info[change] == 'A' ? 'B' : 'A') + info.Substring(change + 1);
            if (change < 0)
                info = info.Substring(4);
            Assert.Equal(expected, ActivationValidator.CheckMachineInfo(info).ToString());
        }
    }
}
