/*
 * Public face of the license store: loading license file content, fetching and removing licenses
 * with optional product, version, type and family filters, stale-state tracking, per-product
 * additional data and serial numbers, and HTTP proxy settings.
 */
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using System;
using System.Collections.Generic;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    public interface ILicenseStore
    {
        IPrimaryStore PrimaryStore { get; }

        IEnumerable<LoadLicenseResult> LoadContent(string fileContent);

        /// <summary>
        /// Takes one predicate over containers and one over license entries, and returns the
        /// removed license details.
        /// </summary>
        IEnumerable<ILicenseDetail> Remove(Func<LicenseContainer, bool> containerClause, Func<ILicenseDetail, bool> entryClause);
        List<ValidatedLicenseData> FetchValidLicenses(string appName = null, int? licenseVersion = null, Func<LicenseType, bool> typeFn = null, uint? familyId = null);
        LicenseStaleState GetStaleState(TimeSpan timeSinceLastScan);
        void ClearStaleState(Func<LicenseContainer, bool> containerClause);
        /// <summary>
        /// Passes the primary store to the action and returns the action's result.
        /// </summary>
        T WithinRequiredLock<T>(Func<IPrimaryStore, T> action);
        List<ILicense> RetrieveLicenses(string appName = null, int? licenseVersion = null, Func<LicenseType, bool> filter = null);

        void UpdateAdditionalLicenseData(string appName, int licenseVersion,
            AdditionalLicenseData additionalData);

        AdditionalLicenseData GetAdditionalLicenseData(string appName, int licenseVersion);
        /// <summary>
        /// EnsureSerialNumber and both GetSerialNumber forms return raw bytes, keyed either by
        /// product name and license version or by a license detail.
        /// </summary>
        byte[] EnsureSerialNumber(string appName, int licenseVersion);
        byte[] GetSerialNumber(string appName, int licenseVersion);
        byte[] GetSerialNumber(ILicenseDetail license);
        bool CanWriteToLicenseStore();
        long GetInternalStateHint();
        ProxyDetails GetHttpProxySettings();
        bool SaveHttpProxySettings(ProxyDetails settings);
        void ConvertLicensesToLegacyFormat();
    }
}
