using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Update;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Helpers;
using ValteMex.Logging;

namespace ValteMex.Administration.AdminService.WCF
{
    /// <summary>
    /// One shared instance serves concurrent calls, so fields must stay read-only after
    /// construction.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true,
        AutomaticSessionShutdown = true, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class AdminServiceManagerService : IAdminServiceManagerService
    {
        private const string msiUpgradeCode = "{5CCAD14A-7C3F-4C05-BB83-35231B1435F2}";
        private const string msiDefaultPath = @"ValteMex\Installers\AdministrationService.msi";
        private readonly ISwaUpdateChecker swaUpdateChecker;
        private readonly IHostConfiguration hostConfiguration;
        private readonly IConfigurationWizardProvider configurationWizardProvider;

        public AdminServiceManagerService(
            ISwaUpdateChecker swaUpdateChecker,
            IHostConfiguration hostConfiguration,
            IConfigurationWizardProvider configurationWizardProvider)
        {
            Require.NotNull(swaUpdateChecker, nameof(swaUpdateChecker));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(configurationWizardProvider, nameof(configurationWizardProvider));

            this.swaUpdateChecker = swaUpdateChecker;
            this.hostConfiguration = hostConfiguration;
            this.configurationWizardProvider = configurationWizardProvider;
        }

        /// <summary>
        /// Returns the payload reversed, e.g. "abc" gives "cba". A null payload throws.
        /// </summary>
        public string Echo(string data)
        {
            log.DebugFormat("Echo(Payload: '{0}')", data);
            return new string(data.Reverse().ToArray());
        }

        /// <summary>
        /// Returns Stream.Null, not null, when no matching package is found. The caller owns the
        /// returned file stream.
        /// </summary>
        public Stream GetMsiPackageStream()
        {
            try
            {
                var msiPackagePath = GetAdminServiceMsiPackagePath();
                if (msiPackagePath != null)
                {
                    log.DebugFormat("Sending admin service msi package as stream: '{0}'", msiPackagePath);
                    return File.OpenRead(msiPackagePath);
                }

                log.InfoFormat("Failed to locate admin service msi package.");
                return Stream.Null;
            }
            catch (Exception e)
            {
                log.Error(nameof(GetMsiPackageStream), e);
                throw;
            }
        }

        /// <summary>
        /// Example: CommonApplicationData\ValteMex\Installers\AdministrationService.msi.
        /// </summary>
        internal static string GetDefaultAdminServiceMsiPackagePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), msiDefaultPath);
        }

        /// <summary>
        /// Gets the Main poller admin service MSI package path.
        /// </summary>
        /// <returns>This method can return null if it's unable to find an MSI package.</returns>
        private static string GetAdminServiceMsiPackagePath()
        {
            // Only the first installed product with this upgrade code is used.
            var msiProductCode = MsiHelper.EnumInstalledProducts(msiUpgradeCode).FirstOrDefault();
            log.InfoFormat("Admin service installed with ProductCode: '{0}'", msiProductCode);

            // Each of MSI packages have different license, it's necessarily to send back package for which
            // administration service was installed. It's not obvious at first time, because if user upgraded
            // their admin service instance via CU with a different MSI it's locally stored on the system, but
            // may not be the same as a Main administration service instance.
            // One way to identify this kind of admin service before sending it back is to acquire its ProductCode first.
            // After that try to locate MSI package path in installed products uninstall reg keys via API.
            // If current admin service was installed manually we have to check is it safe to send this MSI package or not.
            if (MsiHelper.TryGetMsiPackagePath(msiProductCode, out string msiPackagePath) &&
                ValidateAdminServiceMsiPackage(msiPackagePath, msiProductCode))
            {
                return msiPackagePath;
            }

            // At current moment result of this next operation is unpredictable
            // it depends from user manual install decisions or previous CU actions.
            msiPackagePath = GetDefaultAdminServiceMsiPackagePath();
            // The fallback path must pass the same product code check before it is sent.
            if (!ValidateAdminServiceMsiPackage(msiPackagePath, msiProductCode))
            {
                return null;
            }

            return msiPackagePath;
        }

        /// <summary>
        /// A package is accepted only if the file exists, the installed product code is known, and
        /// the package's own product code matches it, ignoring case.
        /// </summary>
        private static bool ValidateAdminServiceMsiPackage(string msiPackagePath, string msiProductCode)
        {
            if (!File.Exists(msiPackagePath))
            {
                log.DebugFormat("Failed to locate msi package '{0}', file not exist.", msiPackagePath);
                return false;
            }

            if (string.IsNullOrWhiteSpace(msiProductCode))
            {
                log.Debug("Failed to obtain the product code for admin service installation.");
                return false;
            }

            if (!MsiHelper.TryGetMsiProductCode(msiPackagePath, out string msiProductCodeFromMsi))
            {
                log.DebugFormat("Failed to obtain the product code directly from '{0}' package.", msiPackagePath);
                return false;
            }

            log.DebugFormat("Validating the product code of '{0}' package.", msiPackagePath);
            if (!string.Equals(msiProductCode, msiProductCodeFromMsi, StringComparison.InvariantCultureIgnoreCase))
            {
                log.DebugFormat(
                    "The product code from installation '{0}' does not match to product code of msi package '{1}'.",
                    msiProductCode, msiProductCodeFromMsi);
                return false;
            }

            return true;
        }

        public void TryForceSwaUpdate()
        {
            log.Debug("ForceUpdate called.");
            this.swaUpdateChecker.ForceUpdate();
        }

        public string GetSwaUpdateStatus()
        {
            string status = this.swaUpdateChecker.GetSwaUpdateStatus();
            log.Info("ValteMex Administration service updated on " + status);
            return status;
        }

        public bool IsSwaUpdateRunning()
        {
            bool isUpdateRunning = this.swaUpdateChecker.IsUpdateRunning();
            log.Debug($"IsSwaUpdateRunning called, result is {isUpdateRunning}");
            return isUpdateRunning;
        }

        /// <summary>
        /// With no internet connection the service reports itself as up to date rather than
        /// checking.
        /// </summary>
        public bool IsSwaUpToDate()
        {
            if (!this.hostConfiguration.HasInternetConnection)
            {
                log.Debug(@"IsSwaUpToDate check skipped because of no internet connection on host.");
                return true;
            }

            bool result = !this.swaUpdateChecker.IsNewVersionAvailable();
            log.Debug($"IsSwaUpToDate called, result is {result}");
            return result;
        }

        public bool IsConfigurationWizardCompleted()
        {
            return configurationWizardProvider.IsConfigurationWizardCompleted();
        }

        private static Log log = new Log();
    }
}
