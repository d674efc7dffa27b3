/*
 * Supplies this application's module license from the feature manager and keeps checking it. The
 * license is created lazily on first use and checked as soon as it is created. It is then
 * re-checked by a scheduled task at the configured interval and after each license lease change
 * notification. Licensing exceptions from a check are only logged; any other exception is logged
 * and rethrown to the caller.
 */
using System;
using System.Threading;
using ValteMex.Common.Utility;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Licensing;
using ValteMex.Orion.LogMgmt.Common.Utility;
using ValteMex.Orion.LogMgmt.Contract;

namespace ValteMex.Orion.LogMgmt.Common.Licensing
{
    internal sealed class ModuleLicenseProvider : IModuleLicenseProvider, IDisposable
    {
        private static readonly Log Log = new Log();
        private readonly IDisposable licenseLeaseChangeSubscription;
        /// <summary>
        /// With PublicationOnly, threads racing on first access may each call the feature manager,
        /// but only one result is kept. A factory that throws is not cached and is retried on the
        /// next access.
        /// </summary>
        private readonly Lazy<IModuleLicense> moduleLicense;

        /// <summary>
        /// scheduler.Begin is called only after moduleLicense is assigned, because the scheduled
        /// task reads moduleLicense.Value.
        /// </summary>
        public ModuleLicenseProvider(IFeatureManager featureManager, Notification.ILicenseLeaseChangeSubscriber licenseLeaseChangeSubscriber, ValteMex.Orion.LogMgmt.Common.Utility.ICommonSettings commonSettings, ValteMex.Orion.LogMgmt.Common.Utility.IScheduler scheduler)
        {
            if (commonSettings == null)
                throw new ArgumentNullException("commonSettings");
            if (featureManager == null)
                throw new ArgumentNullException("featureManager");
            if (scheduler == null)
                throw new ArgumentNullException("scheduler");
            this.licenseLeaseChangeSubscription = licenseLeaseChangeSubscriber.LeaseChanges.Subscribe<System.EventArgs>(new Action<System.EventArgs>(OnLicenseLeaseChanged));
            // Each run calls CheckLicense, which also creates the license on first use.
            scheduler.Add(new ScheduledTask("LicenseCheck", s => CheckLicense(), (object) null, commonSettings.CheckLicenseInterval), true);
            this.moduleLicense = new Lazy<IModuleLicense>((Func<IModuleLicense>) (() =>
            {
                IModuleLicense moduleLicense = featureManager.GetModuleLicense(LicenseInfo.ApplicationName, LicenseInfo.Version, LicenseInfo.LicenseSpecification, LicenseInfo.LicenseVersion, LicenseInfo.BuildTime, LicenseInfo.OlmNodesElementType);
                CheckLicense(moduleLicense);
                return moduleLicense;
            }), LazyThreadSafetyMode.PublicationOnly);
            scheduler.Begin();
        }

        /// <summary>
        /// Waits the configured delay, then clears the FeatureManager cache before re-checking the
        /// license.
        /// </summary>
        private void OnLicenseLeaseChanged(System.EventArgs e)
        {
            Thread.Sleep(IndicationDelay.LicenseLeaseChangedDelay);
            FeatureManager.ClearCache();
            CheckLicense();
        }

        public IModuleLicense GetModuleLicense()
        {
            return this.moduleLicense.Value;
        }

        /// <summary>
        /// Also forces creation of the license if it has not been created yet.
        /// </summary>
        public void CheckLicense()
        {
            CheckLicense(this.moduleLicense.Value);
        }

        public bool IsLicenseValid
        {
            get
            {
                return this.GetModuleLicense().IsLicenseValid;
            }
        }

        /// <summary>
        /// License not found is logged at info level. A fatal licensing exception is logged as an
        /// error with its localized message, and any other licensing exception as an unknown error.
        /// None of these reach the caller; any non-licensing exception is logged and rethrown.
        /// </summary>
        private static void CheckLicense(IModuleLicense license)
        {
            try
            {
                license.CheckLicense();
            }
            catch (ModuleLicenseException ex)
            {
                if (ex.LicenseErrorCode == LicenseErrorCode.ExceptionLicenseNotFound)
                {
                    ModuleLicenseProvider.Log.Info((object) global::ValteMex.Orion.LogMgmt.Strings.Resources.License_Not_Found);
                }
                else
                {
                    if (ex.IsFatal)
                    {
                        ModuleLicenseProvider.Log.Error((object) string.Format(global::ValteMex.Orion.LogMgmt.Strings.Resources.License_Fatal_Exception, (object) ex.LocalizedMessage), (Exception)ex);
                        return;
                    }
                    ModuleLicenseProvider.Log.Error((object) "Unknown ModuleLicenseException in CheckLicense", (Exception)ex);
                }
            }
            catch (Exception ex)
            {
                ModuleLicenseProvider.Log.Error((object) "There was a non licensing issue while checking license.", ex);
                throw;
            }
        }

        public void Dispose()
        {
            this.licenseLeaseChangeSubscription?.Dispose();
        }
    }
}
