/*
 * Holds the fields of one license as read from or written to the binary license layout, with
 * features in a lazily created collection and a byte count kept beside it. Every constructor sets
 * maintenance expiration to DateTime.MaxValue and stamps the instantiation time; two of them also
 * add features from a supplied sequence. The thumbprint is a lowercase hex SHA-1 over the
 * serialized license followed by the signature bytes, computed on first read and then cached. Some
 * string and byte-array getters turn null into empty values, so the serializer's null checks pass
 * for those fields.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using ValteMex.Logging;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Extensions;

#endregion

namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    /// Represents a <see cref="ILicense"/> stored in the system.
    /// </summary>
    public class DeserializedLicense : ILicense
    {
        /// <summary>
        /// Cached thumbprint; null means not yet computed. It is not cleared when other fields
        /// change, so it reflects the license as it was at first read, unless the setter overwrites
        /// it.
        /// </summary>
        private string _thumbPrint;
        /// <summary>
        /// The deserializer sets this together with AbsoluteExpirationDate, so it keeps the date as
        /// read while AbsoluteExpirationDate may later be changed.
        /// </summary>
        private DateTime originalAbsoluteExpirationDate;

        /// <summary>
        /// Used by the deserializer, which fills every field after construction.
        /// </summary>
        public DeserializedLicense()
        {
            this.MaintenanceExpiration = DateTime.MaxValue;
            // InstantiationDate has no setter, so the constructors are the only place it is
            // assigned.
            this.InstantiationDate = DateTime.Now.AllowTests();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeserializedLicense"/> class from
        /// a <see cref="IEnumerable{DeserializedFeature}"/>.
        /// </summary>
        /// <param name="features">The collection of features.</param>
        public DeserializedLicense(IEnumerable<DeserializedFeature> features)
        {
            this.MaintenanceExpiration = DateTime.MaxValue;
            this.InstantiationDate = DateTime.Now.AllowTests();

            // A null sequence counts as empty; each feature goes through AddFeature so
            // NumberOfFeatures matches the features added.
            foreach (DeserializedFeature feature in features ?? Enumerable.Empty<DeserializedFeature>())
                this.AddFeature(feature);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeserializedLicense"/> class from
        /// a <see cref="IEnumerable{LicenseFeature}"/>.
        /// </summary>
        /// <param name="features">The collection of features.</param>
        public DeserializedLicense(IEnumerable<LicenseFeature> features)
        {
            this.MaintenanceExpiration = DateTime.MaxValue;
            this.InstantiationDate = DateTime.Now.AllowTests();

            // Each pair becomes a DeserializedFeature: the key is the feature name and the value
            // is the feature bits.
            foreach (LicenseFeature feature in features ?? Enumerable.Empty<LicenseFeature>())
                this.AddFeature(new DeserializedFeature { FeatureValue = feature.Value, Name = feature.Key });
        }

        public string Thumbprint
        {
            get
            {
                // lazy computation
                if (_thumbPrint == null)
                {
                    using (var sha1 = SHA1.Create())
                    {
                        // The serializer writes the signature last, so these bytes already end
                        // with it; the signature is then fed once more as the final block, and the
                        // hash covers both.
                        byte[] preSignature = LicenseBinaryFormatter.Serialize(this);

                        sha1.Initialize();
                        // The output buffer is the input itself; TransformBlock only copies the
                        // input there, so preSignature is left unchanged.
                        sha1.TransformBlock(preSignature, 0, preSignature.Length, preSignature, 0);

                        byte[] signature = LicenseSignature;
                        sha1.TransformFinalBlock(signature, 0, signature.Length);

                        byte[] hash = sha1.Hash;
                        var builder = new StringBuilder(hash.Length * 2);
                        foreach (byte b in hash)
                        {
                            // Each byte becomes two lowercase hex digits, e.g. 0x0A gives "0a", so
                            // the 20-byte SHA-1 hash yields 40 characters.
                            builder.AppendFormat("{0:x2}", b);
                        }
                        _thumbPrint = builder.ToString();
                    }
                }

                return _thumbPrint;
            }
            set
            {
                this._thumbPrint = value;
            }
        }

        /// <summary>
        /// Revision of the binary file format.
        /// </summary>

        public byte FileFormatRevision { get; set; }

        /// <summary>
        /// The type of license.
        /// </summary>
        public LicenseType LicenseType { get; set; }

        // the product name
        private string productName;
        public string ProductName
        {
            get { return this.productName ?? string.Empty; }
            set { this.productName = value; }
        }

        // the product version
        private string productVersion;

        public string ProductVersion
        {
            get { return this.productVersion ?? string.Empty; }
            set { this.productVersion = value; }
        }

        /// <summary>
        /// integral representation of base product version
        /// </summary>
        public int LicenseVersion
        {
            get
            {
                int version;

                // Only the part before the first dot counts: "4.2.1" gives 4, while "beta" or an
                // empty version fails to parse and gives 0.
                if (!int.TryParse(ProductVersion.Split('.')[0], out version))
                {
                    return 0;
                }

                return version;
            }
            set
            {
                // Replaces the whole version string with the plain integer, e.g. 4 becomes "4",
                // dropping any minor parts.
                productVersion = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        private string displayName;

        // the display name (License tag)

        public string DisplayName
        {
            get
            {
                // A null or empty display name falls back to ProductName, which is itself empty
                // when unset.
                if (string.IsNullOrEmpty(this.displayName))
                    return this.ProductName;

                return this.displayName;
            }
            set { this.displayName = value; }
        }

        /// <summary>
        /// With the default collection, removal matches names ignoring case and drops only the
        /// first match. The count is then reset from the collection, because AddFeature increments
        /// it and removal does not: 3 features, replace one, remove leaves 2, add gives 3 while the
        /// counter reaches 4, then it is set back to 3.
        /// </summary>
        public void ReplaceFeature(IFeature feature)
        {
            if (feature == null)
                throw new ArgumentNullException("The feature cannot be null");

            this.Features.Remove(feature.Name);
            this.AddFeature(feature);
            this.NumberOfFeatures = (byte)this.Features.Count;
        }

        /// <summary>
        /// NumberOfFeatures is a byte, so in the default unchecked context it wraps to 0 after 255.
        /// The serializer writes this count ahead of the features.
        /// </summary>
        public void AddFeature(IFeature feature)
        {
            if (feature == null)
                throw new ArgumentNullException("The feature cannot be null");

            this.Features.Add(feature);
            this.NumberOfFeatures++;
        }

        // expiration information
        public ExpirationDateType ExpirationDate { get; set; }
        /// <summary>
        /// The serializer writes 0 here instead of this value when ExpirationDate is Explicit.
        /// </summary>
        public ushort ExpirationDateInDays { get; set; }

        // maintenance expiration
        public DateTime MaintenanceExpiration { get; set; }

        // can this license be upgraded to ... something else?
        public bool Upgradable { get; set; }

        // license key (that is, the string entered by the user)
        private string activationKey;
        public string ActivationKey
        {
            get { return this.activationKey ?? string.Empty; }
            set { this.activationKey = value; }
        }

        /// <summary>
        /// License family id
        /// </summary>

        public uint LicenseFamilyId { get; set; }

        /// <summary>
        /// Whether a splash screen is shown
        /// </summary>
        public bool ShowSplashScreen { get; set; }

        // features
        public byte NumberOfFeatures { get; set; }

        private IFeaturesCollection features;

        /// <summary>
        /// Created on first read; assigning null makes the next read create a new, empty
        /// DeserializedFeatureCollection.
        /// </summary>
        public IFeaturesCollection Features
        {
            get
            {
                if (this.features == null)
                    this.features = new DeserializedFeatureCollection();

                return this.features;
            }
            set
            {
                this.features = value;
            }
        }
        // node-lock information

        private byte[] nodeLockInformation;
        public byte[] NodeLockInformation
        {
            // Missing node-lock data reads as a fresh 48-byte zero array, the same length the
            // deserializer reads.
            get { return this.nodeLockInformation ?? new byte[48]; }
            set { this.nodeLockInformation = value; }
        }

        // license signature
        private byte[] licenseSignature;
        public byte[] LicenseSignature
        {
            // Missing signature reads as an empty array, so the thumbprint hash then covers only
            // the serialized bytes.
            get { return this.licenseSignature ?? new byte[] { }; }
            set { this.licenseSignature = value; }
        }

        public DateTime AbsoluteExpirationDate { get; set; }

        public DateTime OriginalAbsoluteExpirationDate
        {
            get { return originalAbsoluteExpirationDate; }
            set { originalAbsoluteExpirationDate = value; }
        }

        public DateTime OriginalInstallDate { get; set; }

        public DateTime InstantiationDate { get; }

        /// <summary>
        /// True only for the exact combination MarkAsDeactivationLicense sets; DateTime equality
        /// compares ticks.
        /// </summary>
        public bool IsDeactivationLicense
        {
            get
            {
                return this.ExpirationDate == ExpirationDateType.Explicit &&
                    this.AbsoluteExpirationDate == DateTime.MinValue && this.ExpirationDateInDays == 0;
            }
        }

        public void MarkAsDeactivationLicense()
        {
            this.ExpirationDate = ExpirationDateType.Explicit;
            this.AbsoluteExpirationDate = DateTime.MinValue;
            this.ExpirationDateInDays = 0;
        }
    }

    /// <summary>
    /// Structure representing a key/value pair with a feature name and feature bits.
    /// </summary>
    public class DeserializedFeature : IFeature
    {
        public string Name { get; set; }
        public ulong FeatureValue { get; set; }
    }
}
