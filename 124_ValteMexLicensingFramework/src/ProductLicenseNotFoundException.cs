using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;


namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Indicates that there is no license found for specified product, product version and license version.
    /// </summary>
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class ProductLicenseNotFoundException : ValteMexLicensingException
    {
        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        public string ProductName
        {
            get { return this.product; }
        }

        /// <summary>
        /// Gets the product version.
        /// </summary>
        /// <value>The product version.</value>
        public string ProductVersion
        {
            get { return this.productVersion; }
        }

        /// <summary>
        /// Gets the license data version.
        /// </summary>
        /// <value>The license version.</value>
        public int LicenseVersion
        {
            get { return this.licenseVersion; }
        }

        /// <summary>
        /// Gets a message that describes the current exception.
        /// </summary>
        /// <value>The message.</value>
        /// <returns>The error message that explains the reason for the exception, or an empty string("").</returns>
        public override string Message
        {
			// Message is built from the fields on every read, so the null message passed to the
			// base constructor is never shown. The text uses product and licenseVersion only.
			get { return string.Format("A license for product {0}, version {1}, could not be retrieved.", this.product, this.licenseVersion); }
        }

		/// <summary>
		/// These fields are readonly, so they are set only by the constructors, including the
		/// deserialization constructor.
		/// </summary>
		private readonly string product;
		private readonly string productVersion;
		private readonly int licenseVersion;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicenseNotFoundException"/> class.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="licenseVersion">The license version.</param>
        /// <param name="code">The error code.</param>
		public ProductLicenseNotFoundException(string product, int licenseVersion, ErrorCode code)
			: this(product, string.Empty, licenseVersion, code)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProductLicenseNotFoundException"/> class.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="productVersion">The product version.</param>
        /// <param name="licenseVersion">The license version.</param>
        /// <param name="code">The error code.</param>
		public ProductLicenseNotFoundException(string product, string productVersion, int licenseVersion, ErrorCode code)
			: this(product, productVersion, licenseVersion, null, code)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProductLicenseNotFoundException"/> class.
		/// </summary>
		/// <param name="product">The product.</param>
		/// <param name="productVersion">The product version.</param>
		/// <param name="licenseVersion">The license version.</param>
		/// <param name="innerException">The inner exception.</param>
		/// <param name="code">The error code.</param>
		public ProductLicenseNotFoundException(string product, string productVersion, int licenseVersion, Exception innerException, ErrorCode code)
			: base(null, code, innerException)
		{
			// All public constructors end up here, so this is the one place the fields are
			// assigned for newly thrown instances.
			this.product = product;
			this.productVersion = productVersion;
			this.licenseVersion = licenseVersion;
			// Stores the code again after the base constructor has already set it from the same
			// argument. The value is unchanged.
			this.ErrorCode = code;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicenseNotFoundException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// The <paramref name="info"/> parameter is null.
        /// </exception>
        /// <exception cref="T:System.Runtime.Serialization.SerializationException">
        /// The class name is null or <see cref="P:System.Exception.HResult"/> is zero (0).
        /// </exception>
		[SecuritySafeCritical]
		protected ProductLicenseNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Each key read here must match the key written in GetObjectData, or deserialization
			// throws SerializationException for the missing entry.
			if (info != null)
			{
				// A null product written by GetObjectData comes back as null.
				this.product = info.GetString("product");
				this.productVersion = info.GetString("productVersion");
				// Read as Int32 because GetObjectData writes an int for this key.
				this.licenseVersion = info.GetInt32("licenseVersion");
			}
		}

		/// <summary>
		/// Sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> with information about the exception.
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The base call writes the message, the inner exception and the error code before this
			// class adds its own values. The deserialization constructor relies on both sets being
			// present.
			base.GetObjectData(info, context);

			if (info != null)
			{
				// Renaming any of these three keys breaks reading instances that were serialized
				// under the old names.
				info.AddValue("product", this.product);
				info.AddValue("productVersion", this.productVersion);
				info.AddValue("licenseVersion", this.licenseVersion);
			}
		}
	}
}
