using System;
using System.Globalization;
using System.IO;
using ValteMex.Licensing.Framework.Interfaces;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Serializes and deserializes license data.
    /// </summary>
    internal class LicenseBinaryFormatter : ILicenseBinaryFormatter
    {
        /// <summary>
        /// Serializes the specified license to a byte array.
        /// </summary>
        /// <param name="license">The license which needs to be serialized.</param>
        /// <returns></returns>
        public byte[] Serialize(ILicense license)
        {
            if (license == null)
            {
                throw new ArgumentNullException("license");
            }
            if (license.LicenseSignature == null)
            {
                throw new ArgumentException("LicenseSignature");
            }
            if (license.NodeLockInformation == null)
            {
                throw new ArgumentException("NodeLockInformation");
            }
            if (license.ProductName == null)
            {
                throw new ArgumentException("ProductName");
            }
            if (license.ProductVersion == null)
            {
                throw new ArgumentException("Product version");
            }
            // A never-expiring license is written with DateTime.MaxValue, and this also changes
            // the license object that was passed in.
            if (license.ExpirationDate == ExpirationDateType.Never)
            {
                license.AbsoluteExpirationDate = DateTime.MaxValue;
            }

            byte[] sLicense;
            using (var ms = new MemoryStream(100))
            {
                using (var bw = new BinaryWriter(ms))
                {
                    // The write order here must match the read order in Deserialize exactly,
                    // because the format has no field markers.
                    bw.Write(license.FileFormatRevision);
                    bw.Write((byte)license.LicenseType);
                    bw.Write(license.ProductName);
                    bw.Write(license.ProductVersion);
                    bw.Write(license.DisplayName);
                    bw.Write(license.Upgradable);
                    bw.Write(license.ActivationKey);
                    bw.Write((byte)license.ExpirationDate);
                    bw.Write(license.ExpirationDateInDays);
                    bw.Write(license.AbsoluteExpirationDate.ToBinary());
                    bw.Write(license.MaintenanceExpiration.ToBinary());
                    // Revision 1 files hold neither the family id nor the splash flag, so both
                    // depend on the revision byte written first.
                    if (license.FileFormatRevision > 1)
                    {
                        bw.Write(license.LicenseFamilyId);
                    }
                    if (license.FileFormatRevision > 1)
                    {
                        bw.Write(license.ShowSplashScreen);
                    }
                    // The count is written as stored rather than counted from Features, so it must
                    // agree with the number of features written next.
                    bw.Write(license.NumberOfFeatures);

                    foreach (IFeature sf in license.Features)
                    {
                        bw.Write(sf.Name);
                        bw.Write(sf.FeatureValue);
                    }

                    // Deserialize reads exactly 48 bytes of node lock data, so a node lock array
                    // of any other length would corrupt the signature that follows it.
                    bw.Write(license.NodeLockInformation);
                    // The signature is written last and without a length, because the reader takes
                    // all remaining bytes as the signature.
                    bw.Write(license.LicenseSignature);

                    bw.Flush();
                    bw.Seek(0, SeekOrigin.Begin);
                    sLicense = ms.ToArray();
                    bw.Close();
                }
            }

            return sLicense;
        }

        /// <summary>
        /// Deserializes the specified license byte array and returns a License instance.
        /// </summary>
        /// <param name="license">Byte array containing license data.</param>
        /// <returns></returns>
        public ILicense Deserialize(byte[] license)
        {
            if (license == null)
            {
                throw new ArgumentNullException("license");
            }
            var result = new DeserializedLicense();
            using (var ms = new MemoryStream(license))
            {
                using (var br = new BinaryReader(ms))
                {
                    result.FileFormatRevision = br.ReadByte();
                    result.LicenseType = (LicenseType)br.ReadByte();
                    result.ProductName = br.ReadString();
                    result.ProductVersion = br.ReadString();
                    result.DisplayName = br.ReadString();
                    result.Upgradable = br.ReadBoolean();
                    result.ActivationKey = br.ReadString();
                    result.ExpirationDate = (ExpirationDateType)br.ReadByte();
                    result.ExpirationDateInDays = br.ReadUInt16();
                    // The original date keeps the value read from the file even if
                    // AbsoluteExpirationDate is changed later.
                    result.OriginalAbsoluteExpirationDate = result.AbsoluteExpirationDate = DateTime.FromBinary(br.ReadInt64());
                    result.MaintenanceExpiration = DateTime.FromBinary(br.ReadInt64());
                    if (result.FileFormatRevision > 1)
                    {
                        result.LicenseFamilyId = br.ReadUInt32();
                    }
                    if (result.FileFormatRevision > 1)
                    {
                        result.ShowSplashScreen = br.ReadBoolean();
                    }
                    // The count is a single byte, so a license holds at most 255 features.
                    result.NumberOfFeatures = br.ReadByte();
                    for (var i = 0; i < result.NumberOfFeatures; i++)
                    {
                        var sf = new DeserializedFeature
                        {
                            Name = br.ReadString(),
                            FeatureValue = br.ReadUInt64()
                        };
                        result.Features.Add(sf);
                    }
                    result.NodeLockInformation = br.ReadBytes(48);
                    var length = (int)(br.BaseStream.Length - br.BaseStream.Position);
                    // Whatever follows the node lock block is the signature, so an empty remainder
                    // gives an empty signature.
                    result.LicenseSignature = br.ReadBytes(length);
                    br.Close();
                }
            }

            return result;
        }
    }

    #region Deserialized classes

    /// <summary>
    /// Represents a deserialized license which shall be used to access the contained license data.
    /// </summary>
    internal class DeserializedLicense : ILicense
    {
        #region Fields and properties


        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        private string productName;
        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        public string ProductName
        {
            // Null is mapped to empty so callers never see a null name.
            get { return productName ?? string.Empty; }
            set { productName = value; }
        }


        /// <summary>
        /// Gets or sets the product version.
        /// </summary>
        /// <value>The product version.</value>
        private string productVersion;
        /// <summary>
        /// Gets or sets the product version.
        /// </summary>
        /// <value>The product version.</value>
        public string ProductVersion
        {
            get { return productVersion ?? string.Empty; }
            set { productVersion = value; }
        }


        public int LicenseVersion
        {
            get { return LicenseHelper.GetLicenseVersionFromProductVersion(ProductVersion); }
            // Setting the license version replaces the whole product version string with the plain
            // number, e.g. 5 becomes "5".
            set { productVersion = value.ToString(CultureInfo.InvariantCulture); }
        }


        public string LicenseVersionString
        {
            get { return LicenseVersion.ToString(CultureInfo.InvariantCulture); }
        }

        private string displayName;
        /// <summary>
        /// Gets the name of the product which is convenient to users.
        /// Program should always use this property instead of using the product name directly.
        /// </summary>
        /// <value>The name of the display.</value>
        public string DisplayName
        {
            get
            {
                // An empty display name falls back to the product name.
                if (string.IsNullOrEmpty(this.displayName))
                {
                    return this.ProductName;
                }

                return this.displayName;
            }
            set { this.displayName = value; }
        }

        /// <summary>
        /// Replaces the feature of the same name with the given feature.
        /// </summary>
        /// <param name="feature">The feature.</param>
        public void ReplaceFeature(IFeature feature)
        {
            if (feature == null)
                throw new ArgumentNullException("The feature cannot be null");

            // Removal matches names ignoring case, so "Pro" replaces "pro".
            Features.Remove(feature.Name);
            AddFeature(feature);

            // The count is taken from the collection again because Remove may have removed
            // nothing, which keeps it in line with Serialize.
            NumberOfFeatures = (byte)Features.Count;
        }

        /// <summary>
        /// Adds a feature.
        /// </summary>
        /// <param name="feature">The feature.</param>
        public void AddFeature(IFeature feature)
        {
            if (feature == null)
                throw new ArgumentNullException("The feature cannot be null");

            Features.Add(feature);
            // Adding raises the count in step with the collection; past 255 the byte wraps to 0.
            NumberOfFeatures++;
        }

        /// <summary>
        /// restricted time gets set to relative to INSTALL time
        /// explicit time gets set to absolute utc format
        /// </summary>
        public ExpirationDateType ExpirationDate { get; set; }


        /// <summary>
        /// Gets or sets the number of days after which the <b>evaluation</b> license expires.
        /// </summary>
        public ushort ExpirationDateInDays { get; set; }

        
        /// <summary>
        /// Gets or sets the maintenance expiration date.
        /// </summary>
        /// <value>The maintenance expiration date.</value>
        public DateTime MaintenanceExpiration { get; set; }

        public bool Upgradable { get; set; }

        #region License activation key
        private string activationKey;
        /// <summary>
        /// Gets or sets the activation key, i.e.activation code which needs to be entered by a user.
        /// </summary>
        /// <value>The activation key.</value>
        public string ActivationKey
        {
            get { return activationKey ?? string.Empty; }
            set { activationKey = value; }
        }


        public uint LicenseFamilyId { get; set; }
        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether [show splash screen].
        /// </summary>
        /// <value><c>true</c> if [show splash screen]; otherwise, <c>false</c>.</value>
        public bool ShowSplashScreen { get; set; }

        /// <summary>
        /// Gets or sets the number of features.
        /// </summary>
        /// <value>The number of features.</value>
        public byte NumberOfFeatures { get; set; }

        private IFeaturesCollection features;
        /// <summary>
        /// Gets or sets the features.
        /// </summary>
        /// <value>The features.</value>
        public IFeaturesCollection Features
        {
            get
            {
                if (features == null)
                {
                    features = new DeserializedFeatureCollection();
                }
                return features;
            }
            set { features = value; }
        }


        /// <summary>
        /// Gets or sets the node lock information.
        /// </summary>
        /// <value>The node lock information.</value>
        private byte[] nodeLockInformation;
        /// <summary>
        /// Gets or sets the node lock information.
        /// </summary>
        /// <value>The node lock information.</value>
        public byte[] NodeLockInformation
        {
            // A missing value is shown as 48 zero bytes, the size the format expects.
            get { return nodeLockInformation ?? new byte[48]; }
            set { nodeLockInformation = value; }
        }

        /// <summary>
        /// Gets or sets the license signature.
        /// </summary>
        /// <value>The license signature.</value>
        private byte[] licenseSignature;

        /// <summary>
        /// Gets or sets the license signature.
        /// </summary>
        /// <value>The license signature.</value>
        public byte[] LicenseSignature
        {
            get { return licenseSignature ?? new byte[0]; }
            set { licenseSignature = value; }
        }

        /// <summary>
        /// Gets or sets the absolute expiration date.
        /// </summary>
        /// <value>The absolute expiration date.</value>
        public DateTime AbsoluteExpirationDate { get; set; } 

        #region original expiration date

        private DateTime originalAbsoluteExpirationDate;

        public DateTime OriginalAbsoluteExpirationDate
        {
            get { return this.originalAbsoluteExpirationDate; }
            set { this.originalAbsoluteExpirationDate = value; }
        }
        #endregion

        #region o Evaluation extension

        /// <summary>
        /// Gets an indication whether the license carries a deactivation message.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is deactivation license; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeactivationLicense
        {
            // A deactivation license is marked only by this combination of values, with no flag of
            // its own in the format.
            get { return ExpirationDate == ExpirationDateType.Explicit && AbsoluteExpirationDate == DateTime.MinValue && ExpirationDateInDays == 0; }
        }

        /// <summary>
        /// Marks this as deactivation license.
        /// </summary>
        public void MarkAsDeactivationLicense()
        {
            ExpirationDate = ExpirationDateType.Explicit;
            AbsoluteExpirationDate = DateTime.MinValue;
            ExpirationDateInDays = 0;
        }
        #endregion


        public LicenseType LicenseType { get; set; }

        public byte FileFormatRevision { get; set; }

        public DeserializedLicense()
        {
            // A license built without a maintenance date never reports maintenance as expired
            // against a release date.
            MaintenanceExpiration = DateTime.MaxValue;
        }
        #endregion
    }

    /// <summary>
    /// Represents a deserialized feature.
    /// </summary>
    internal class DeserializedFeature : IFeature
    {
        public string Name { get; set; }
        public ulong FeatureValue { get; set; }
    }

    /// <summary>
    /// Represents a collection of deserialized features.
    /// </summary>
    internal class DeserializedFeatureCollection : IFeaturesCollection
    {
        public System.Collections.IEnumerator GetEnumerator()
        {
            return features.GetEnumerator();
        }

        #region ICollection Members

        public void CopyTo(Array array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            // Multi-dimensional arrays are rejected, as are arrays with too little room after the
            // index.
            if (array.Rank > 1 || index >= array.Length || (array.Length - index) < this.features.Count)
            {
                throw new ArgumentException();
            }

            for (int i = 0; i < this.features.Count; i++)
            {
                array.SetValue(this.features[i], index + i);
            }
        }

        public int Count
        {
            get { return this.features.Count; }
        }

        private readonly object syncRoot = new object();
        public object SyncRoot
        {
            get { return this.syncRoot; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        #endregion

        private readonly System.Collections.Generic.List<IFeature> features = new System.Collections.Generic.List<IFeature>();

        public bool Contains(string name)
        {
            foreach (var f in this.features)
            {
                // Lookups by name are case sensitive here, unlike Remove.
                if (f.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        IFeature IFeaturesCollection.this[int index]
        {
            get { return this.features[index]; }
        }

        #region IFeaturesCollection Members

        IFeature IFeaturesCollection.this[string name]
        {
            get
            {
                foreach (var f in this.features)
                {
                    if (f.Name == name)
                    {
                        return f;
                    }
                }
                throw new System.Collections.Generic.KeyNotFoundException("Feature with name " + name + " does not exist in the license.");
            }
        }

        public bool TryGet(string name, out IFeature feature)
        {
            feature = null;
            foreach (var f in this.features)
            {
                if (f.Name == name)
                {
                    feature = f;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the feature with the specified name.
        /// </summary>
        /// <param name="featureName">The feature name.</param>
        public void Remove(string featureName)
        {
            foreach (var f in this.features)
            {
                if (String.Compare(f.Name, featureName, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    // The loop breaks straight after removing, because going on would change the
                    // list while it is being enumerated.
                    this.features.Remove(f);
                    break;
                }
            }
        }

        public void Add(IFeature feature)
        {
            this.features.Add(feature);
        }

        #endregion

        public IFeature[] ToArray()
        {
            return this.features.ToArray();
        }
    }

    #endregion
}
