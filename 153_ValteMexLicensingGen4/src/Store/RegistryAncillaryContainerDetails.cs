/*
 * Keeps per-node-lock ancillary values in a registry subkey named after the serial number, under
 * the ancillary region that RegistryUtil exposes. Each property opens that subkey through GetKey,
 * reads or writes one named value and disposes the key straight away, so no handle is held between
 * calls. Reads return null when the subkey, the value or its conversion is missing. Writes create
 * the subkey on demand. GetLicense hands out RegistryAncillaryLicenseDetails objects that share
 * this RegistryUtil and serial number, so per-license values land in the same subkey beside the
 * container values.
 */
using Microsoft.Win32;
using Security=System.Security.Cryptography;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Extensions;
using System;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    /// Provides access to ancillary data dependent on a node lock key
    /// </summary>
    class RegistryAncillaryContainerDetails : IAncillaryContainerDetails
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Value names used inside the per-serial-number subkey; the derived license-details class
        /// uses numeric type-based names instead, so these must not collide with them.
        /// </summary>
        internal class KeyNames
        {
            public const string LastOnlineCheck = "Loc"; 
            public const string ProductVersion = "Pv"; //LICENSECONST_REG_VALUENAME_PRODUCT_VERSION
            public const string ProductVersionSpecification = "Pvs";
            public const string ProductRtmDate = "Prd";
            public const string LicenseTemplateId = "Lid"; //LICENSECONST_REG_VALUENAME_EVALUATION_TEMPLATE_ID
            public const string SentTelemetry = "Stl"; // JAN 29, 2019 ADDED FOR TELEMETRY
        }

        /// <summary>
        /// Read and write values from a registry  
        /// </summary>
        /// <param name="regAccess">Object controlling access to the registry location for this container (may be shared with other containers)</param>
        /// <param name="serialNumber">Unique key for ancillary information</param>
        public RegistryAncillaryContainerDetails(RegistryUtil regAccess, string serialNumber)
        {
            _sn = serialNumber;
            // A null regAccess falls back to the shared RegistryUtil instance, so containers built
            // either way address the same registry location.
            _regAccess = regAccess ?? RegistryUtil.GetInstance();
        }

       /// <summary>
       /// Protected so RegistryAncillaryLicenseDetails resolves the same subkey through GetKey; a
       /// null value makes every GetKey call return null.
       /// </summary>
       protected string _sn;

        public enum AccessMode { Write, Read }
        private readonly RegistryUtil _regAccess;

        /// <summary>
        /// Returns a subkey the caller owns and must dispose; the base key is disposed here, which
        /// does not close the returned subkey.
        /// </summary>
        protected RegistryKey GetKey(AccessMode mode)
        {
            if (_sn == null) { return null; }
            // Write mode asks for a writable base key, because creating or writing the subkey
            // needs it.
            using (var baseKey = _regAccess.GetKey(RegistryUtil.Region.Ancilliary, mode == AccessMode.Write))
            {
                if (baseKey == null) { return null; }
                var key = baseKey.OpenSubKey(_sn, mode == AccessMode.Write);
                // Only write mode creates a missing subkey, so reading an unknown serial number
                // leaves the registry untouched and yields null.
                if (key == null && mode == AccessMode.Write) { key = baseKey.CreateSubKey(_sn); }
                return key;
            }
        }

        public DateTime? LastOnlineCheck
        {
            get
            {
                using (var key = GetKey(AccessMode.Read))
                {
                    if (key == null) { return null; }
                    try
                    {
                        // Stored as DateTime ticks in a QWord; a value of another kind fails the
                        // long cast and is caught, reading as null.
                        var loc = key.GetValue(KeyNames.LastOnlineCheck);
                        if (loc == null) { return null; }
                        return new DateTime((long)loc);
                    }
                    catch { return null; }
                }
            }
            set
            {
                using (var key = GetKey(AccessMode.Write))
                {
                    if (key == null) {return; }
                    if (value == null)
                    {
                        key.DeleteValue(KeyNames.LastOnlineCheck);
                    }
                    else
                    {
                        // Ticks keep full precision but not the DateTimeKind, so a value read back
                        // has Kind Unspecified.
                        key.SetValue(KeyNames.LastOnlineCheck, value.Value.Ticks, RegistryValueKind.QWord);
                    }
                }
            }
        }

        /// <summary>
        /// The highest product version to which upgrade is permitted
        /// </summary>
        public Version ProductVersion
        {
            get
            {
                using (var key = GetKey(AccessMode.Read))
                {
                    byte[] rawData = (byte[])key?.GetValue(KeyNames.ProductVersion);
                    // Needs the 16-byte layout written by the setter: four little-endian-order
                    // Int32 values (per BitConverter on this machine) for major, minor, build and
                    // revision.
                    if (rawData == null || rawData.Length < 16)
                    {
                        return null;
                    }

                    int major, minor, build, revision;
                    major = BitConverter.ToInt32(rawData, 0);
                    minor = BitConverter.ToInt32(rawData, 4);
                    build = BitConverter.ToInt32(rawData, 8);
                    revision = BitConverter.ToInt32(rawData, 12);
                    // Negative parts are clamped to 0 because Version rejects negatives; the
                    // setter writes -1 for parts a Version leaves undefined.
                    revision = revision < 0 ? 0 : revision;
                    build = build < 0 ? 0 : build;
                    minor = minor < 0 ? 0 : minor;
                    major = major < 0 ? 0 : major;
                    // The constructor is chosen by the highest non-zero part. Example: writing
                    // Version(5,2) stores build and revision as -1, which read back as 0, so the
                    // getter returns 5.2 rather than 5.2.0.0.
                    if (revision > 0)
                    {
                        return new Version(major, minor, build, revision);
                    }
                    if (build > 0)
                    {
                        return new Version(major, minor, build);
                    }
                    return new Version(major, minor);
                }
            }
            set
            {
                using (var key = GetKey(AccessMode.Write))
                {
                    if (value != null)
                    {
                        var rawData = new byte[16];
                        BitConverter.GetBytes(value.Major).CopyTo(rawData, 0);
                        BitConverter.GetBytes(value.Minor).CopyTo(rawData, 4);
                        BitConverter.GetBytes(value.Build).CopyTo(rawData, 8);
                        BitConverter.GetBytes(value.Revision).CopyTo(rawData, 12);
                        key.SetValue(KeyNames.ProductVersion, rawData, RegistryValueKind.Binary);
                    }
                    else
                    {
                        key.SetValue(KeyNames.ProductVersion, null, RegistryValueKind.Binary);
                    }
                }
            }
        }

        /// <summary>
        /// The date/time of the RTM for the latest product version to which
        /// upgrade is automatically permitted under entitlement
        /// </summary>
        public DateTime? RtmDate
        {
            get
            {
                using (var key = GetKey(AccessMode.Read))
                {
                    if (key == null) { return null; }
                    try
                    {
                        byte[] rawData = (byte[])key.GetValue(KeyNames.ProductRtmDate);
                        if (rawData == null || rawData.Length < 8) { return null; }
                        // The stored blob is DPAPI-encrypted with machine scope, so any account on
                        // this machine can decrypt it but another machine cannot; decryption
                        // failures are logged and read as null.
                        var dateTimeBytes = Security.ProtectedData.Unprotect(rawData, null, Security.DataProtectionScope.LocalMachine);
                        return DateTime.FromBinary(BitConverter.ToInt64(dateTimeBytes, 0));
                    }
                    catch (Exception e)
                    {
                        _log.Error("Unable to read product RTM date for SN: " + _sn, e);
                        return null;
                    }
                }
            }
            set
            {
                using (var key = GetKey(AccessMode.Write))
                {
                    if(value == null)
                    {
                        key.DeleteValue(KeyNames.ProductRtmDate);
                    }
                    else
                    {
                        // ToBinary keeps the DateTimeKind, unlike the ticks used for
                        // LastOnlineCheck, and FromBinary in the getter restores it.
                        var dateTimeBytes = BitConverter.GetBytes(value.Value.ToBinary());
                        var data = Security.ProtectedData.Protect(dateTimeBytes, null, Security.DataProtectionScope.LocalMachine);
                        key.SetValue(KeyNames.ProductRtmDate, data, RegistryValueKind.Binary);
                    }
                }
            }
        }

        /// <summary>
        /// Which template was used to create the evaluation license
        /// </summary>
        public int? LicenseTemplateId
        {
            get
            {
                using (var key = GetKey(AccessMode.Read))
                {
                    if (key == null) { return null; }
                    try
                    {
                        var data = key.GetValue(KeyNames.LicenseTemplateId, null);
                        if (data == null) { return null; }
                        // A value that is not a DWord fails the cast and reads as null; stored
                        // values below 1 also read as null, so 0 can act as "no template".
                        var value = (int)data;
                        if (value < 1) { return null; }
                        return value;
                    }
                    catch { return null; }
                }
            }
            set
            {
                using (var key = GetKey(AccessMode.Write))
                {
                    if (key == null) { return; }
                    if (value == null)
                    {
                        key.DeleteValue(KeyNames.LicenseTemplateId);
                    }
                    else
                    {
                        key.SetValue(KeyNames.LicenseTemplateId, value.Value, RegistryValueKind.DWord);
                    }
                }
            }
        }
        
        /// <summary>
        /// Denote that telemetry has been sent for this license
        /// </summary>
        public TelemetryLastKnownState? TelemetryState
        {
            get
            {
                using (var key = GetKey(AccessMode.Read))
                {
                    if (key == null) { return null; }
                    try
                    {
                        var data = key.GetValue(KeyNames.SentTelemetry, null);
                        if (data == null) { return null; }
                        // Any stored integer converts to the enum, including numbers that match no
                        // named member.
                        var value = (TelemetryLastKnownState)(int)data;
                        return value;
                    }
                    catch { return null; }
                }
            }
            set
            {
                using (var key = GetKey(AccessMode.Write))
                {
                    if (key == null) { return; }
                    if (value == null)
                    {
                        key.DeleteValue(KeyNames.SentTelemetry);
                    }
                    else
                    {
                        key.SetValue(KeyNames.SentTelemetry, (int)value, RegistryValueKind.DWord);
                    }
                }
            }
        }

        /// <summary>
        /// Expire all evaluation licenses
        /// </summary>
        public bool ExpireEvals()
        {
            // The initializer runs the DaysRemaining setter, which writes 0 under the plain
            // Evaluation value name (no suffix) in this serial number's subkey. Only that
            // unsuffixed value is written, and the method returns true once it finishes.
            var detail = new RegistryAncillaryLicenseDetails(_regAccess, _sn, LicenseType.Evaluation) { DaysRemaining = 0 };
            return true;
        }


        /// <summary>
        /// Find a specifically named license details object with the ancillary data store
        /// </summary>
        /// <param name="details">Details about the license, of which the Thumbprint and LicenseType properties and Identifier properties will be used</param>
        /// <returns>
        /// Found license details (can be empty), or null if no license details exist in the store
        /// </returns>
        
        public IAncillaryLicenseDetails GetLicense(ILicense details)
        {
            // Temporary keys are told apart by thumbprint; other licenses with no family share the
            // plain type-named value.
            string suffix = details.IsTempKey() ? details.Thumbprint : null;
            // Subscriptions with a family id are keyed by family, overriding the thumbprint.
            // Example: family 7 gives suffix "Family7", so the value name becomes the type byte
            // followed by "-Family7".
            if (details.LicenseType == LicenseType.Subscription && details.LicenseFamilyId > 0) {
                suffix = "Family" + details.LicenseFamilyId;
            }
            return new RegistryAncillaryLicenseDetails(_regAccess, _sn, details.LicenseType, suffix);
        }
    }
}
