/*
 * Supplies license lists for the installer, choosing where they come from by server role and
 * installation state. GetAllLicenses and GetProductAndBundleLicenses each pass two delegates to
 * GetLicensesInternal. The first delegate opens a license service proxy through the internal proxy
 * factory. The second calls the local licensing API wrapper. On a scalability engine the proxy
 * delegate runs; otherwise fresh installations and uninstalls get an empty sequence, and every
 * other case uses the local wrapper. CheckIfEverHadLicenseForProduct works on a list the caller
 * has already fetched, matching on the license name the name provider gives for the product.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class LicensesByServerRoleProvider : ILicensesByServerRoleProvider
    {
        private readonly ILicensingApiWrapper licensingApiWrapper;
        private readonly ILicenseNameProvider licenseNameProvider;
        private readonly IServerRoleProvider serverRoleProvider;
        /// <summary>
        /// Invoked on every license request, so each decision reads the installation session as it
        /// is at that moment.
        /// </summary>
        private readonly Func<IInstallationSession> installationSessionFactory;
        /// <summary>
        /// Yields a proxy factory on each call, so every service request builds its own factory and
        /// proxy.
        /// </summary>
        private readonly Func<ISwAdminInternalProxyFactoryWrapper> internalServiceFactoryFactory;
        private readonly ILogger logger;

        public LicensesByServerRoleProvider(
            ILicensingApiWrapper licensingApiWrapper,
            ILicenseNameProvider licenseNameProvider,
            IServerRoleProvider serverRoleProvider,
            Func<IInstallationSession> installationSessionFactory,
            Func<ISwAdminInternalProxyFactoryWrapper> internalServiceFactoryFactory,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(licensingApiWrapper, nameof(licensingApiWrapper));
            Require.NotNull(licenseNameProvider, nameof(licenseNameProvider));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(installationSessionFactory, nameof(installationSessionFactory));
            Require.NotNull(internalServiceFactoryFactory, nameof(internalServiceFactoryFactory));

            this.licensingApiWrapper = licensingApiWrapper;
            this.licenseNameProvider = licenseNameProvider;
            this.serverRoleProvider = serverRoleProvider;
            this.installationSessionFactory = installationSessionFactory;
            this.internalServiceFactoryFactory = internalServiceFactoryFactory;
            this.logger = loggerFactory(GetType());
        }

        /// <summary>
        /// Matches by exact string equality on ProductName and ignores IsExpired, so an expired
        /// license still counts. If the provider maps a product to a name and one entry in licenses
        /// has that ProductName, the result is true. An empty licenses sequence always gives false.
        /// </summary>
        public bool CheckIfEverHadLicenseForProduct(ProductModel productModel, IEnumerable<LicenseDetailModel> licenses)
        {
            string licenseName = licenseNameProvider.GetLicenseName(productModel);

            bool result = licenses.Any(x => x.ProductName == licenseName);

            this.logger.Debug($"Checking if ever had license for {productModel.Id} - {result}");

            return result;
        }

        public IEnumerable<LicenseDetailModel> GetAllLicenses()
        {
            return this.GetLicensesInternal(
                () =>
                    {
                        this.logger.Info("Creating Service Call for licenses");

                        // The proxy is disposed as soon as the block exits, so each request opens
                        // and closes its own proxy.
                        using (ILicenseServiceProxy service = this.internalServiceFactoryFactory().CreateLicenseServiceProxy())
                        {
                            return service.GetAllLicenses();
                        }
                    },
                () => this.licensingApiWrapper.GetAllLicenses());
        }

        public IEnumerable<LicenseDetailModel> GetProductAndBundleLicenses()
        {
            return this.GetLicensesInternal(
                () =>
                    {
                        this.logger.Info("Creating Service Call for licenses");
                        using (ILicenseServiceProxy service = this.internalServiceFactoryFactory().CreateLicenseServiceProxy())
                        {
                            return service.GetProductAndBundleLicenses();
                        }
                    },
                () => this.licensingApiWrapper.GetProductAndBundleLicenses());
        }

        private IEnumerable<LicenseDetailModel> GetLicensesInternal(
            Func<IEnumerable<LicenseDetailModel>> getLicensesForSeDelegate,
            Func<IEnumerable<LicenseDetailModel>> getLicensesForMpDelegate)
        {
            IInstallationSession installationSession = this.installationSessionFactory();

            // The role is checked before the session flags, so a scalability engine goes to the
            // service proxy even during a fresh installation or an uninstall.
            if (this.serverRoleProvider.InstallationRole.IsScalabilityEngine)
            {
                return getLicensesForSeDelegate();
            }

            // In these states the local licensing API is never queried and callers receive an
            // empty sequence rather than null.
            if (installationSession.InstallationWorkflowType.IsFreshInstallation()
                || installationSession.Options.Uninstall)
            {
                return Enumerable.Empty<LicenseDetailModel>();
            }

            return getLicensesForMpDelegate();
        }
    }
}
