#region Imports

using System;
using System.IO;

using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Interfaces;

using ValteMex.Logging;

#endregion

namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    /// Reads and writes the binary license record. Field order and widths must match exactly
    /// between Serialize and Deserialize, and the signature check in Import depends on the
    /// signature being the final bytes.
    /// </summary>
    internal class LicenseBinaryFormatter
    {
        #region Class Properties

        private static readonly Log _log = new Log();
        public static byte ModernLicenseRevision = 2;

        #endregion

        #region Class Methods

        /// <summary>
        /// Returns null for MSP and Beta licenses instead of encoding them. Throws when the
        /// signature, node lock, product name or product version is null.
        /// </summary>
        public static byte[] Serialize(ILicense license)
        {
            // sanity checks
            if (license == null)
                throw new ArgumentNullException("license");

            // in the future, we might evaluate the file format revision of license and apply serialization appropriately
            if (license.LicenseType == LicenseType.MSP || license.LicenseType == LicenseType.Beta)
                return null;

            if (license.LicenseSignature == null)
                throw new ArgumentException("LicenseSignature");

            if (license.NodeLockInformation == null)
                throw new ArgumentException("NodeLockInformation");

            if (license.ProductName == null)
                throw new ArgumentException("ProductName");

            if (license.ProductVersion == null)
                throw new ArgumentException("ProductVersion");

            //To prevent long-long lived licenses to be rolled-over
            DateTime absoluteExpirationDate = license.AbsoluteExpirationDate;
            // A license that never expires is written with DateTime.MaxValue, whatever its stored
            // absolute date.
            if (license.ExpirationDate == ExpirationDateType.Never)
                absoluteExpirationDate = DateTime.MaxValue;

            // the format of the license file is as follows:
            // 1 byte:  file format revision identifier
            // 1 byte:  license type identifier
            // x bytes: product name (length-prefixed string)
            // x bytes: product version (length-prefixed string)
            // x bytes: license name (length-prefixed string)
            // 1 byte:  upgradable indicator
            // x bytes: license code (length-prefixed string)
            // 1 byte:  expiration indicator
            // 2 bytes: expiration in days
            // 8 bytes: expiration date (DateTime binary)
            // 8 bytes: maintenance date (DateTime binary)
            // 4 bytes: license family id (revision > 1)
            // 1 byte:  splash screen indicator (revision > 1)
            // 1 byte:  number of features

            // for each feature:
            // x bytes: feature name (length-prefixed string)
            // 8 bytes: FeatureValue
            //
            // 48 bytes: node lock information
            // x bytes: signature

            byte[] retval;

            // initialize the memory stream
            using (MemoryStream ms = new MemoryStream(100))
            {
                // write data to the stream
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    // base format
                    writer.Write(license.FileFormatRevision);
                    // The enum is narrowed to one byte, so license type values must fit in 0 to
                    // 255.
                    writer.Write((byte)license.LicenseType);
                    // BinaryWriter writes each string with a 7-bit encoded length prefix, which
                    // ReadString expects on the read side.
                    writer.Write(license.ProductName);
                    writer.Write(license.ProductVersion);
                    writer.Write(license.DisplayName);
                    writer.Write(license.Upgradable);
                    writer.Write(license.ActivationKey);
                    writer.Write((byte)license.ExpirationDate);
                    // Explicit expirations store 0 days, because the date field carries the
                    // expiry.
                    writer.Write(license.ExpirationDate == ExpirationDateType.Explicit ? (ushort)0x0 : license.ExpirationDateInDays);
                    writer.Write(absoluteExpirationDate.ToBinary());
                    writer.Write(license.MaintenanceExpiration.ToBinary());

                    // >revision 1 format
                    if (license.FileFormatRevision > 1)
                        writer.Write(license.LicenseFamilyId);

                    // >revision 1 format
                    if (license.FileFormatRevision > 1)
                        writer.Write(license.ShowSplashScreen);

                    // features
                    writer.Write(license.NumberOfFeatures);
                    // The count written above is NumberOfFeatures, not Features.Count. The two
                    // must agree or the reader will go out of step.
                    foreach (IFeature feature in license.Features)
                    {
                        writer.Write(feature.Name);
                        writer.Write(feature.FeatureValue);
                    }

                    // signature
                    writer.Write(license.NodeLockInformation);
                    // The signature has no length prefix and must be written last, because the
                    // reader takes every remaining byte as the signature.
                    writer.Write(license.LicenseSignature);

                    // ready
                    writer.Flush();
                    ms.Seek(0, SeekOrigin.Begin);
                    retval = ms.ToArray();

                    writer.Close();
                }
            }

            return retval;
        }

        /// <summary>
        /// Throws on a null array. Any decoding error is logged and returns null, and MSP and Beta
        /// types also return null.
        /// </summary>
        public static ILicense Deserialize(byte[] license)
        {
            // sanity checks
            if (license == null)
            {
                throw new ArgumentNullException("license");
            }

            // in the future, we might evaluate the file format revision of license and apply serialization appropriately
            try
            {
                // initialize the return value
                var retval = new DeserializedLicense();

                // deserialize the license data
                using (MemoryStream ms = new MemoryStream(license))
                {
                    using (BinaryReader reader = new BinaryReader(ms))
                    {
                        // license data
                        retval.FileFormatRevision   = reader.ReadByte();
                        retval.LicenseType          = (LicenseType)reader.ReadByte();
                        retval.ProductName          = reader.ReadString();
                        retval.ProductVersion       = reader.ReadString();
                        retval.DisplayName          = reader.ReadString();
                        retval.Upgradable           = reader.ReadBoolean();
                        retval.ActivationKey        = reader.ReadString();
                        retval.ExpirationDate       = (ExpirationDateType)reader.ReadByte();
                        retval.ExpirationDateInDays = reader.ReadUInt16();
                        // Both the current and the original absolute expiration are set from the
                        // stored value.
                        retval.OriginalAbsoluteExpirationDate = retval.AbsoluteExpirationDate    = DateTime.FromBinary(reader.ReadInt64());
                        retval.MaintenanceExpiration= DateTime.FromBinary(reader.ReadInt64());
                        // Revision 1 records have no family id or splash flag, so these fields
                        // keep their defaults.
                        if (retval.FileFormatRevision > 1)
                            retval.LicenseFamilyId = reader.ReadUInt32();
                        if (retval.FileFormatRevision > 1)
                            retval.ShowSplashScreen = reader.ReadBoolean();

                        // features
                        retval.NumberOfFeatures = reader.ReadByte();

                        // load the individual features
                        for (int i = 0; i < retval.NumberOfFeatures; i++)
                        {
                            var feature = new DeserializedFeature
                            {
                                Name = reader.ReadString(),
                                FeatureValue = reader.ReadUInt64()
                            };

                            // add the feature
                            retval.Features.Add(feature);
                        }

                        // signature
                        retval.NodeLockInformation = reader.ReadBytes(48);

                        // compute the signature length based on the current position
                        int signatureLength = (int)(reader.BaseStream.Length - reader.BaseStream.Position);
                        retval.LicenseSignature = reader.ReadBytes(signatureLength);

                        reader.Close();
                    }
                }

                // in the future, we might evaluate the file format revision of retval and apply serialization appropriately
                if (retval.LicenseType == LicenseType.MSP || retval.LicenseType == LicenseType.Beta)
                    return null;

                return retval;
            }
            catch (Exception ex)
            {
                _log.Error("unexpected error while decoding", ex);

            }

            return null;
        }

        #endregion
    }
}
