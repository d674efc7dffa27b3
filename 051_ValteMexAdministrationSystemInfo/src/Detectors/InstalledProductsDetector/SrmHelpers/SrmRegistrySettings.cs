/*
 * Reads the SRM maintenance value as a string from the local machine registry hive. It also
 * exposes the key for that value, which is rebuilt from the SRM constants through the encryption
 * helper each time EncryptionKey is read.
 */
using Microsoft.Win32;

using ValteMex.Administration.Utils.Registry;
using static ValteMex.Administration.Contract.Utils.Require;


namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector.SrmHelpers
{
    internal class SrmRegistrySettings : ISrmRegistrySettings
    {
        private readonly IRegistryProvider registryProvider;
        private readonly ISrmEncryptionHelper encryptionHelper;
        /// <summary>
        /// Each access calls KeyGenerator again with a fixed mean and seed, so it rebuilds the same
        /// string every time.
        /// </summary>
        public string EncryptionKey => encryptionHelper.KeyGenerator(SrmConstants.StmDetailsMean, SrmConstants.StmDetailsSecurity);

        public SrmRegistrySettings(IRegistryProvider registryProvider, ISrmEncryptionHelper encryptionHelper)
        {
            NotNull(registryProvider, nameof(registryProvider));
            NotNull(encryptionHelper, nameof(encryptionHelper));

            this.registryProvider = registryProvider;
            this.encryptionHelper = encryptionHelper;
        }

        /// <summary>
        /// Returns the value exactly as stored, or null when the provider cannot read it as a
        /// string.
        /// </summary>
        public string GetMaintenance()
        {
            if (registryProvider.TryGetValueAsString(SrmConstants.SrmRegistryPath, SrmConstants.StmMaintenanceRegistryKey, out var value, true, RegistryHive.LocalMachine, RegistryView.Default))
            {
                return value;
            }
            return null;
        }
    }
}
