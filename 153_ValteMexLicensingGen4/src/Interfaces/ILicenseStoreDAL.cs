/*
 * Internal data-access layer beneath the license store; it is disposable and also carries the
 * export and import steps of IExportManagement. Many members mirror ILicenseStore, but some report
 * outcomes the public interface does not: UpdateAdditionalLicenseData returns a bool and
 * ConvertLicensesToLegacyFormat returns an int.
 */
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using System;
using System.Collections.Generic;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    internal interface ILicenseStoreDAL : IDisposable, IExportManagement
    {
        IPrimaryStore PrimaryStore { get; }

        T WithinRequiredLock<T>(Func<IPrimaryStore, T> action);

        List<ValidatedLicenseData> FetchValidLicenses(string appName = null, int? licenseVersion = null,
            Func<LicenseType, bool> typeFn = null, uint? familyId = null);

        /// <summary>
        /// Counterpart to FetchValidLicenses, taking no filters.
        /// </summary>
        List<ValidatedLicenseData> FetchInvalidLicenses();

        IEnumerable<LoadLicenseResult> LoadContent(string fileContent);

        byte[] FindCompatibleSerialNumber(ILicense license);

        byte[] GetSerialNumber(ILicenseDetail license);

        IEnumerable<ILicenseDetail> Remove(Func<LicenseContainer, bool> containerClause,
            Func<ILicenseDetail, bool> entryClause);

        LicenseStaleState GetStaleState(TimeSpan timeSinceLastScan);
        void ClearStaleState(Func<LicenseContainer, bool> containerClause);

        /// <summary>
        /// Creates a container for a product and license version with a given serial number,
        /// reporting success as a bool.
        /// </summary>
        bool CreateLicenseContainer(string appName, int licenseVersion, byte[] serialNumber);

        bool UpdateAdditionalLicenseData(string appName, int licenseVersion,
            AdditionalLicenseData additionalData);

        AdditionalLicenseData GetAdditionalLicenseData(string appName, int licenseVersion);

        byte[] GetSerialNumber(string appName, int licenseVersion);
        /// <summary>
        /// GetSerialNumbers returns a list of serial numbers; the parameterless GetSerialNumber
        /// below returns one.
        /// </summary>
        List<byte[]> GetSerialNumbers();
        DateTime GetCreationDate();
        long GetInternalStateHint();
        bool StoreHttpProxySettings(ProxyDetails settings);
        ProxyDetails GetHttpProxySettings();
        bool CanWriteToLicenseStore();
        int ConvertLicensesToLegacyFormat();
        byte[] GetSerialNumber();
    }
}
