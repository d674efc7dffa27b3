/*
 * Answers licensing questions by fetching and checking a module license from a lazily created
 * FeatureManager. Each license-backed property calls GetLicense afresh, so each read repeats the
 * lookup and check, and values can differ between reads. Any exception during lookup or
 * CheckLicense is logged and replaced by a NoLicense object whose values read as invalid, zero or
 * DateTime.MinValue. Callers therefore get a result instead of an exception. InstallType returns
 * PackageType.Develop regardless of the license.
 */
using System;
using ValteMex.Licensing.Framework;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Netflow.Common.Licensing
{
    public class Licensing : ILicensing
    {
        private const string ElementCountFeature = "ComponentCount";
        /// <summary>
        /// Lazy, so the FeatureManager is built on the first license request rather than in the
        /// constructor; Lazy&lt;T&gt;'s default mode also makes that creation thread-safe.
        /// </summary>
        private readonly Lazy<IFeatureManager> featureManager;

        public Licensing()
        {
            featureManager = new Lazy<IFeatureManager>(() => new FeatureManager());
        }

        private IInternalLicense GetLicense()
        {
            try
            {
                var moduleLicense = GetModuleLicense(LicenseInfo.ApplicationName,
                    LicenseInfo.Version,
                    LicenseInfo.LicenseSpecification,
                    LicenseInfo.LicenseVersion);

                return new InternalLicense(moduleLicense);
            }
            catch (Exception ex)
            {
                log.Error("Unable to get license.", ex);
                return new NoLicense();
            }
        }

        private IModuleLicense GetModuleLicense(string applicationName, Version productVersion,
            string productVersionSpecification, int licenseVersion)
        {
            var moduleLicense = featureManager.Value.GetModuleLicense(applicationName, productVersion,
                productVersionSpecification, licenseVersion, BuildInfo.BuildTime, ElementCountFeature);
            
            // CheckLicense runs before returning, so anything it throws reaches GetLicense's catch
            // and becomes a NoLicense.
            moduleLicense.CheckLicense();

            return moduleLicense;
        }

        public bool HasValidLicense => GetLicense().IsLicenseValid;

        /// <summary>
        /// Expiration maps to the license's maintenance expiration.
        /// </summary>
        public DateTime Expiration => GetLicense().Expiration;

        public bool IsEvaluationOrTempKey => GetLicense().IsEvaluation;

        public int TimeRemaining => GetLicense().DaysRemaining;

        /// <summary>
        /// Negates IsEvalStillValid, so when no license can be loaded this reads true.
        /// </summary>
        public bool Expired => !GetLicense().IsEvalStillValid;

        public int LicenseLimit => GetLicense().MaxElementCount;

        public PackageType InstallType => PackageType.Develop;

        private static readonly Log log = new Log();

        /// <summary>
        /// Adapter that forwards each member to the wrapped IModuleLicense and takes Expiration
        /// from MaintenanceExpiration.
        /// </summary>
        private class InternalLicense : IInternalLicense
        {
            private readonly IModuleLicense moduleLicense;

            public InternalLicense(IModuleLicense moduleLicense)
            {
                this.moduleLicense = moduleLicense;
            }

            public bool IsEvaluation => moduleLicense.IsEvaluation;

            public int DaysRemaining => moduleLicense.DaysRemaining;

            public int MaxElementCount => moduleLicense.MaxElementCount;

            public bool IsEvalStillValid => moduleLicense.IsEvalStillValid;

            public bool IsLicenseValid => moduleLicense.IsLicenseValid;

            public DateTime Expiration => moduleLicense.MaintenanceExpiration;
        }

        /// <summary>
        /// Fallback when the license cannot be obtained: not valid, not evaluation, zero days, a
        /// zero element limit and the minimum date.
        /// </summary>
        private class NoLicense : IInternalLicense
        {
            public bool IsEvaluation => false;

            public int DaysRemaining => 0;

            public int MaxElementCount => 0;

            public bool IsEvalStillValid => false;

            public bool IsLicenseValid => false;

            public DateTime Expiration => DateTime.MinValue;
        }

        /// <summary>
        /// Private contract shared by both implementations, so GetLicense can return either one.
        /// </summary>
        private interface IInternalLicense
        {
            bool IsEvaluation { get; }
            int DaysRemaining { get; }
            int MaxElementCount { get; }
            bool IsEvalStillValid { get; }
            bool IsLicenseValid { get; }
            DateTime Expiration { get; }
        }
    }
}
