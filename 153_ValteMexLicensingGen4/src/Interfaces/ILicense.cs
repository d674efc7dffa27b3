/*
 * Contract for a license and its named features. A license carries several expiry forms side by
 * side: an ExpirationDateType, a settable absolute date, the original absolute date, a day count
 * and a maintenance date, plus settable node-lock and signature byte arrays.
 */
using System;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    public interface IFeature
    {
        string Name { get; }
        ulong FeatureValue { get; }
    }

    /// <summary>
    /// Extends the non-generic ICollection with lookup by index or name, a TryGet form, and add and
    /// remove by name.
    /// </summary>
    public interface IFeaturesCollection : System.Collections.ICollection
    {
        bool Contains(string name);

        IFeature this[int index] { get; }
        IFeature this[string name] { get; }

        bool TryGet(string name, out IFeature feature);
        void Add(IFeature feature);
        void Remove(string name);

        IFeature[] ToArray();
    }

    public interface ILicense
    {
        byte FileFormatRevision { get; }
        Models.LicenseType LicenseType { get; }
        string ProductName { get; set; }
        string ProductVersion { get; set; }
        string DisplayName { get; }
        Models.ExpirationDateType ExpirationDate { get; }
        DateTime AbsoluteExpirationDate { get; set; }
        DateTime MaintenanceExpiration { get; }
        /// <summary>
        /// A ushort, so the day count ranges from 0 to 65535.
        /// </summary>
        ushort ExpirationDateInDays { get; }
        bool Upgradable { get; }
        string ActivationKey { get; set; }
        uint LicenseFamilyId { get; }
        bool ShowSplashScreen { get; }
        /// <summary>
        /// A separate settable byte beside the Features collection, so it ranges from 0 to 255.
        /// </summary>
        byte NumberOfFeatures { get; set; }
        IFeaturesCollection Features { get; }
        byte[] NodeLockInformation { get; set; }
        byte[] LicenseSignature { get; set; }
        int LicenseVersion { get; }
        bool IsDeactivationLicense { get; }
        string Thumbprint { get; }
        DateTime OriginalAbsoluteExpirationDate { get; }
        DateTime OriginalInstallDate { get; set; }
        DateTime InstantiationDate { get; }
    }
}
