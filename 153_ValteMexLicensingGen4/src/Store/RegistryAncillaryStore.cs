/*
 * Stores license-related ancillary values in the Windows registry through a RegistryUtil instance,
 * and each property accessor reads or writes the registry directly instead of caching. Because of
 * this, Load and Save do nothing and IsDirty is always false. The private GetKey maps each logical
 * area to a RegistryUtil region, and for some areas to a named subkey that it creates on demand
 * when opening for write. Dates are kept either as DateTime.ToBinary values in 8-byte binary
 * values or as UTC ticks in a QWORD, and the algorithm name, key and IV are wrapped with
 * machine-scope DPAPI. SelfDestruct, SelfDestructEvals and ValidateStorage delete, zero or probe
 * the ancillary region.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Store
{
    internal class RegistryAncillaryStore : IAncillaryStore
    {
        private static readonly Log _log = new Log();
        /// <summary>
        /// Source of every registry key this class opens. It is set once in the constructor and
        /// falls back to RegistryUtil.GetInstance() when no instance is passed.
        /// </summary>
        private readonly RegistryUtil _regAccess;

        /// <summary>
        /// Returns true without reading anything, since every property already goes to the registry
        /// on each access.
        /// </summary>
        public bool Load()
        {
            return true;
        }

        /// <summary>
        /// Returns true without writing, because every setter has already written its value by the
        /// time it returns.
        /// </summary>
        public bool Save()
        {
            return true;
        }

        /// <summary>
        /// Counts as existing only when the ancillary region key opens and holds at least one
        /// subkey or value, so an empty key reports false.
        /// </summary>
        public bool Exists()
        {
            using (var regKey = _regAccess.GetKey(RegistryUtil.Region.Ancilliary))
            {
                if (regKey == null)
                    return false;

                return regKey.SubKeyCount > 0
                    || regKey.ValueCount > 0;
            }
        }


        /// <summary>
        /// Registry value names used under the keys. Several differ from their constant names:
        /// LastAccess is stored as "Version" and HashKey as "Data".
        /// </summary>
        internal class KeyNames
        {
            public const string LicenseCheckFrequencyOverride = "Lfco";
            public const string LastAccess = "Version";
            public const string WriteTest = "WriteTest";
            public const string HashKey = "Data";
            public const string EncryptionAlg = "Alg";
            public const string RegContactLastSaveDate = "LastSavedDate";
            public const string RegContact = "RegistrationContactInfo";
            public const string RegContactFirstName = "FirstName";
            public const string RegContactLastName = "LastName";
            public const string RegContactEmail = "Email";
            public const string RegContactPhone = "Phone";
            public const string OnlineCheckingDisabled = "Ocd";
            public const string CustomerId = "Customer ID";
        }

        /// <summary>
        /// Write opens keys writable and lets GetKey create a missing subkey. Read never creates
        /// anything and may yield null.
        /// </summary>
        private enum AccessMode
        {
            Write,
            Read
        }

        /// <summary>
        /// GetKey uses each member's ToString() as the subkey name, so renaming a member renames
        /// the registry subkey. SelfDestructEvals uses the integer values of Ancilliary (0) and
        /// RegistrationContactInfo (1) as value names, so reordering members changes which values
        /// it zeroes.
        /// </summary>
        private enum SubKey
        {
            Ancilliary,
            RegistrationContactInfo,
            InprocServer32,
            TypeLib,
            Settings
        }

        public bool IsDirty
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Read from value "ThreadingModel" under the InprocServer32 subkey of the ancillary
        /// region. A missing key gives null, but a missing value falls back to the bytes of
        /// DateTime.MaxValue, so the getter then returns MaxValue rather than null. A non-binary
        /// value fails the byte[] cast, and BitConverter.ToInt64 needs at least 8 bytes.
        /// </summary>
        public DateTime? EarliestTamerDate
        {
            get
            {
                using (var key = GetKey(AccessMode.Read, SubKey.InprocServer32))
                {
                    DateTime? retVal = null;
                    if (key != null)
                    {
                        var dateNone = DateTime.MaxValue;
                        var dateBytes = BitConverter.GetBytes(dateNone.ToBinary());
                        var dateVal = (byte[])key.GetValue(@"ThreadingModel", dateBytes);
                        retVal = DateTime.FromBinary(BitConverter.ToInt64(dateVal, 0));
                    }
                    return retVal;
                }
            }
            set
            {
                // Null is ignored, so this setter never clears a stored date.
                if (!value.HasValue)
                    return;

                using (var key = GetKey(AccessMode.Write, SubKey.InprocServer32))
                {
                    // ToBinary keeps the DateTimeKind, so a Local or Utc value reads back with the
                    // same kind.
                    var dateVal = BitConverter.GetBytes(value.Value.ToBinary());
                    key.SetValue(@"ThreadingModel", dateVal, RegistryValueKind.Binary);
                }
            }
        }

        /// <summary>
        /// Stored as DWORD "Lfco" at the ancillary region root. Zero or negative counts as unset: a
        /// stored 0 returns null and a stored 24 returns 24. A value that is not a DWORD fails the
        /// int cast.
        /// </summary>
        public int? LicenseCheckFrequency
        {
            get
            {
                using (var key = GetKey(AccessMode.Read, SubKey.Ancilliary))
                {
                    var val = key?.GetValue(KeyNames.LicenseCheckFrequencyOverride);

                    if (val == null)
                        return null;

                    var intVal = (int)val;
                    return intVal <= 0 ? (int?)null : intVal;
                }
            }
            set
            {
                using (var key = GetKey(AccessMode.Write, SubKey.Ancilliary))
                {
                    // Applies the same rule as the getter: null or anything below 1 removes the
                    // value. The false argument makes the delete a no-op when the value is absent.
                    if (!value.HasValue || (value.Value < 1))
                        key.DeleteValue(KeyNames.LicenseCheckFrequencyOverride, false);
                    else
                        key.SetValue(KeyNames.LicenseCheckFrequencyOverride, value.Value, RegistryValueKind.DWord);
                }
            }
        }

        /// <summary>
        /// Stored as "Version" under the TypeLib subkey, as an 8-byte ToBinary value. A missing key
        /// or value reads as null.
        /// </summary>
        public DateTime? LastAccessMarker
        {
            get
            {
                using (var key = GetKey(AccessMode.Read, SubKey.TypeLib))
                {
                    var val = key?.GetValue(KeyNames.LastAccess);
                    return val == null ? null : (DateTime?)DateTime.FromBinary(BitConverter.ToInt64((byte[])val, 0));
                }
            }
            set
            {
                using (var key = GetKey(AccessMode.Write, SubKey.TypeLib))
                {
                    // When no writable key can be obtained, the setter returns quietly without
                    // storing anything.
                    if (key == null)
                        return;

                    if (!value.HasValue)
                        key.DeleteValue(KeyNames.LastAccess, false);
                    else
                    {
                        var val = BitConverter.GetBytes(value.Value.ToBinary());
                        key.SetValue(KeyNames.LastAccess, val, RegistryValueKind.Binary);
                    }
                }
            }
        }

        /// <summary>
        /// Binary value "Data" at the ancillary region root. A missing region key throws
        /// ApplicationException for both get and set, while a missing value simply reads as null.
        /// </summary>
        public byte[] StoreHash
        {
            get
            {
                using (var key = GetKey(AccessMode.Read, SubKey.Ancilliary))
                {
                    if (key == null)
                        throw new ApplicationException("ValteMex registry key not found");
                    return (byte[])key.GetValue(KeyNames.HashKey);
                }
            }
            set
            {
                using (var key = GetKey(AccessMode.Write, SubKey.Ancilliary))
                {
                    if (key == null)
                        throw new ApplicationException("ValteMex registry key not found");

                    // Null removes the stored hash instead of writing an empty value.
                    if (value == null)
                        key.DeleteValue(KeyNames.HashKey, false);
                    else
                        key.SetValue(KeyNames.HashKey, value, RegistryValueKind.Binary);
                }
            }
        }

        /// <summary>
        /// Stored as "Alg": the UTF-16 name wrapped by DPAPI with LocalMachine scope, so it can
        /// only be unwrapped on the same machine. A missing or empty value, or an empty unwrapped
        /// result, returns null.
        /// </summary>
        public string DefaultSymmetricAlgorithm
        {
            get
            {
                using (var key = GetKey(AccessMode.Read, SubKey.Ancilliary))
                {
                    var val = key?.GetValue(KeyNames.EncryptionAlg) as byte[];
                    if (val == null || (val.Length == 0))
                        return null;

                    var saltVal = ProtectedData.Unprotect(val, null, DataProtectionScope.LocalMachine);
                    if (saltVal == null || (saltVal.Length == 0))
                        return null;

                    return Encoding.Unicode.GetString(saltVal);
                }
            }
            set
            {
                // Null is ignored, so the stored name can be replaced but not cleared here.
                if (value == null)
                    return;

                using (var key = GetKey(AccessMode.Write, SubKey.Ancilliary))
                {
                    var encKey = ProtectedData.Protect(Encoding.Unicode.GetBytes(value), null, DataProtectionScope.LocalMachine);
                    key.SetValue(KeyNames.EncryptionAlg, encKey, RegistryValueKind.Binary);
                }
            }
        }

        /// <summary>
        /// The key is read from X1 and the IV from X2, each unwrapped separately with machine-scope
        /// DPAPI. Both must be present, otherwise the result is null. The algorithm comes from
        /// DefaultSymmetricAlgorithm and falls back to the XML Encryption AES-256-CBC identifier
        /// when it is unset or empty.
        /// </summary>
        public AncillaryEncData SymmetricDetails
        {
            get
            {
                using (var key = GetKey(AccessMode.Read, SubKey.Ancilliary))
                {
                    var key1 = key?.GetValue("X1") as byte[];
                    var key2 = key?.GetValue("X2") as byte[];
                    if (key1 == null || key2 == null)
                        return null;

                    var encData = new AncillaryEncData
                    {
                        Key = ProtectedData.Unprotect(key1, null, DataProtectionScope.LocalMachine),
                        InitVector = ProtectedData.Unprotect(key2, null, DataProtectionScope.LocalMachine)
                    };

                    encData.Algorithm = DefaultSymmetricAlgorithm;
                    if (string.IsNullOrEmpty(encData.Algorithm))
                        encData.Algorithm = "http://www.w3.org/2001/04/xmlenc#aes256-cbc";

                    return encData;
                }
            }
            set
            {
                // All four parts are checked before anything is written, so a rejected value
                // leaves the registry unchanged.
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                if (value.Key == null)
                    throw new ArgumentNullException("value.Key");
                if (value.InitVector == null)
                    throw new ArgumentNullException("value.InitVector");
                if (value.Algorithm == null)
                    throw new ArgumentNullException("value.Algorithm");

                using (var key = GetKey(AccessMode.Write, SubKey.Ancilliary))
                {
                    var key1 = ProtectedData.Protect(value.Key, null, DataProtectionScope.LocalMachine);
                    var key2 = ProtectedData.Protect(value.InitVector, null, DataProtectionScope.LocalMachine);

                    key.SetValue(@"X1", key1, RegistryValueKind.Binary);
                    key.SetValue(@"X2", key2, RegistryValueKind.Binary);
                }

                // The algorithm is written after the key is closed, through the property, which
                // opens its own key. If this write fails, X1 and X2 have already been replaced.
                DefaultSymmetricAlgorithm = value.Algorithm;
            }
        }

        /// <summary>
        /// DWORD "Ocd" read straight from the Settings region, where any nonzero value means true
        /// and an absent value means null. The setter deletes on null, writes 1 or 0 otherwise, and
        /// does nothing if the key cannot be opened.
        /// </summary>
        public bool? OnlineCheckingDisabled
        {
            get
            {
                using (var key = _regAccess.GetKey(RegistryUtil.Region.Settings))
                {
                    var val = key?.GetValue(KeyNames.OnlineCheckingDisabled);
                    return val == null ? null : (bool?)((int)val != 0);
                }
            }
            set
            {
                using (var key = _regAccess.GetKey(RegistryUtil.Region.Settings, true))
                {
                    if (!value.HasValue)
                        key?.DeleteValue(KeyNames.OnlineCheckingDisabled, false);
                    else
                        key?.SetValue(KeyNames.OnlineCheckingDisabled, value == true ? 1 : 0, RegistryValueKind.DWord);
                }
            }
        }

        /// <summary>
        /// UTC ticks that the LastContactDetails setter writes as a QWORD into the
        /// RegistrationContactInfo subkey of the Sw2002 region. The long cast requires that QWORD
        /// type.
        /// </summary>
        public DateTime? LastContactInfoDate
        {
            get
            {
                using (var key = GetKey(AccessMode.Read, SubKey.RegistrationContactInfo))
                {
                    var dateVal = key?.GetValue(KeyNames.RegContactLastSaveDate);
                    return dateVal == null ? (DateTime?)null : new DateTime((long)dateVal, DateTimeKind.Utc);
                }
            }
        }

        /// <summary>
        /// Returns null when the subkey is missing or all four strings are absent. If only some
        /// fields are stored, the result is returned with the missing fields set to null.
        /// </summary>
        public UserDetailsData LastContactDetails
        {
            get
            {
                using (var key = GetKey(AccessMode.Read, SubKey.RegistrationContactInfo))
                {
                    if (key == null)
                        return null;

                    var retVal = new UserDetailsData
                    {
                        FirstName = (string)key.GetValue(KeyNames.RegContactFirstName),
                        LastName = (string)key.GetValue(KeyNames.RegContactLastName),
                        Email = (string)key.GetValue(KeyNames.RegContactEmail),
                        Phone = (string)key.GetValue(KeyNames.RegContactPhone)
                    };

                    if ((retVal.FirstName == null) && (retVal.LastName == null)
                        && (retVal.Email == null) && (retVal.Phone == null))
                    {
                        return null;
                    }

                    return retVal;
                }
            }
            set
            {
                // Null is ignored. Otherwise each null field deletes its value, so the stored set
                // mirrors the object that was passed in.
                if (value == null)
                    return;

                using (var key = GetKey(AccessMode.Write, SubKey.RegistrationContactInfo))
                {
                    if (key == null)
                        return;

                    if (value.FirstName == null)
                        key.DeleteValue(KeyNames.RegContactFirstName, false);
                    else
                        key.SetValue(KeyNames.RegContactFirstName, value.FirstName);

                    if (value.LastName == null)
                        key.DeleteValue(KeyNames.RegContactLastName, false);
                    else
                        key.SetValue(KeyNames.RegContactLastName, value.LastName);

                    if (value.Email == null)
                        key.DeleteValue(KeyNames.RegContactEmail, false);
                    else
                        key.SetValue(KeyNames.RegContactEmail, value.Email);

                    if (value.Phone == null)
                        key.DeleteValue(KeyNames.RegContactPhone, false);
                    else
                        key.SetValue(KeyNames.RegContactPhone, value.Phone);

                    // The save stamp passes through AllowTests, is then converted to UTC ticks,
                    // and is stored on every save, even when all fields were null.
                    key.SetValue(KeyNames.RegContactLastSaveDate, DateTime.Now.AllowTests().ToUniversalTime().Ticks, RegistryValueKind.QWord);
                }
            }
        }

        /// <summary>
        /// String value "Customer ID" in the same contact-info subkey. A value of another registry
        /// type fails the string cast. A null value deletes it, and a missing writable key skips
        /// the write.
        /// </summary>
        public string MasterCustomerId
        {
            get
            {
                using (var key = GetKey(AccessMode.Read, SubKey.RegistrationContactInfo))
                {
                    return (string)key?.GetValue(KeyNames.CustomerId);
                }
            }
            set
            {
                using (var key = GetKey(AccessMode.Write, SubKey.RegistrationContactInfo))
                {
                    if (key == null)
                        return;

                    if (value == null)
                        key.DeleteValue(KeyNames.CustomerId, false);
                    else
                        key.SetValue(KeyNames.CustomerId, value, RegistryValueKind.String);
                }
            }
        }

        /// <summary>
        /// A null reference passes null as the container string. The returned details object shares
        /// this store's RegistryUtil.
        /// </summary>
        public IAncillaryContainerDetails GetContainer(LicenseContainerReference reference)
        {
            return new RegistryAncillaryContainerDetails(_regAccess, reference?.AsString());
        }

        public RegistryAncillaryStore(RegistryUtil regAccess = null)
        {
            _regAccess = regAccess ?? RegistryUtil.GetInstance();
        }

        /// <summary>
        /// The caller owns and must dispose the returned key. RegistrationContactInfo resolves to
        /// the Sw2002 region; Settings and Ancilliary resolve to their region roots. InprocServer32
        /// and TypeLib fall to the default branch, so they are subkeys of the ancillary region.
        /// </summary>
        private RegistryKey GetKey(AccessMode mode, SubKey key)
        {
            bool write = (mode == AccessMode.Write);

            RegistryKey retVal;
            switch (key)
            {
                case SubKey.RegistrationContactInfo:
                    retVal = _regAccess.GetKey(RegistryUtil.Region.Sw2002, write);
                    break;
                case SubKey.Settings:
                    retVal = _regAccess.GetKey(RegistryUtil.Region.Settings, write);
                    break;
                default:
                    retVal = _regAccess.GetKey(RegistryUtil.Region.Ancilliary, write);
                    break;
            }

            // When the region itself cannot be opened, null is returned and no subkey is
            // attempted.
            if (retVal == null)
                return null;

            if (key == SubKey.Ancilliary || (key == SubKey.Settings))
                return retVal;

            var subKey = retVal.OpenSubKey(key.ToString(), write);
            // Only write mode creates a missing subkey. Read mode returns null for it.
            if ((subKey == null) && write)
            {
                subKey = retVal.CreateSubKey(key.ToString());
                if (subKey != null)
                {
                    // Only the contact-info subkey has its access rights adjusted, and only when
                    // it is newly created.
                    if (key == SubKey.RegistrationContactInfo)
                        _regAccess.SetRegistryRights(subKey);
                }
            }
            return subKey;
        }

        /// <summary>
        /// Opens and immediately disposes the region key purely to check that it exists, so no
        /// handle is held during deletion. It then removes the whole tree under HKEY_LOCAL_MACHINE
        /// at prefix plus suffix.
        /// </summary>
        public void SelfDestruct()
        {
            RegistryUtil.Region region = RegistryUtil.Region.Ancilliary;
            using (var licensesKey = _regAccess.GetKey(region))
            {
                if (licensesKey == null)
                    return;
            }            
            
            Registry.LocalMachine.DeleteSubKeyTree($@"{_regAccess.GetPrefix(region)}{_regAccess.GetSuffix(region)}");
        }

        // This is in place so that when routines are called to wipe the licenses, we
        // still correctly detect evals as tampered after the fact
        public void SelfDestructEvals()
        {
            // These produce the value names "0" and "1". The string "Data" is the subkey name
            // skipped below.
            var AncillaryStoreV2Keys = new string[] {((int)SubKey.Ancilliary).ToString(), ((int)SubKey.RegistrationContactInfo).ToString()};
            var AncillaryStoreV1Keys = "Data";

            // Visits every subkey of the ancillary root except InprocServer32 and Data (compared
            // case-insensitively). In each, it sets any value named "0" or "1" to DWORD 0 instead
            // of deleting it, so those values stay present.
            using (var key = GetKey(AccessMode.Write, SubKey.Ancilliary))
            {
                foreach (var subKeyName in key.GetSubKeyNames().Where(x => !"InprocServer32".Equals(x, StringComparison.OrdinalIgnoreCase) && !AncillaryStoreV1Keys.Equals(x, StringComparison.OrdinalIgnoreCase)))
                {
                    using (var subKey = key.OpenSubKey(subKeyName, true))
                    {
                        if (subKey == null)
                            continue;

                        foreach (var valueName in subKey.GetValueNames().Where(x => AncillaryStoreV2Keys.Contains(x)))
                        {
                            subKey.SetValue(valueName, 0, RegistryValueKind.DWord);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes 20 random bytes to "WriteTest", reads them back and compares. A read that returns
        /// null or a non-binary value throws inside the try and also yields false. The finally
        /// block removes the test value and disposes the key on every path, including the early
        /// false when the key is missing.
        /// </summary>
        public bool ValidateStorage()
        {
            RegistryKey key = null;
            try
            {
                key = _regAccess.GetKey(RegistryUtil.Region.Ancilliary, true);
                if (key == null)
                {
                    return false;
                }

                var rnd = new Random();
                var bytes = new byte[20];
                rnd.NextBytes(bytes);

                const string valueName = "WriteTest";
                key.SetValue(valueName, bytes);
                var writtenBytes = (byte[])key.GetValue(valueName);

                if (bytes.SequenceEqual(writtenBytes))
                {
                    return true;
                }

                _log.Error($"Unable to write to the registry");
                return false;
            }
            catch (Exception ex)
            {
                _log.Error($"Exception occurred during write test to registry", ex);
                return false;
            }
            finally
            {
                key?.DeleteValue("WriteTest", false);
                key?.Dispose();
            }
        }
    }
}
