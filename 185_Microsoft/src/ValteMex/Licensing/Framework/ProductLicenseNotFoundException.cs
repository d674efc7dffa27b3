using System;
using System.Runtime.Serialization;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Exception thrown when a product license cannot be retrieved.
    /// </summary>
    [Serializable]
    public class ProductLicenseNotFoundException : ValteMexLicensingException
    {
        /// <summary>
        /// A code-only constructor is not provided. Every path sets these fields, and
        /// productVersion defaults to empty.
        /// </summary>
        private readonly string product;
        private readonly string productVersion;
        private readonly int licenseVersion;

        /// <summary>
        /// The product name
        /// </summary>
        public string ProductName
        {
            get { return product; }
        }

        /// <summary>
        /// The product version to which the license is valid
        /// </summary>
        public string ProductVersion
        {
            get { return productVersion; }
        }

        /// <summary>
        /// The license version to which the license is valid
        /// </summary>
        public int LicenseVersion
        {
            get { return licenseVersion; }
        }

        
        /// <summary>
        /// The complete description of the problem
        /// </summary>
        public override string Message
        {
            // Built on demand from the fields and ignores the base message, which is passed as
            // null. The product version is left out even when it is set.
            get
            {
                return String.Format("A license for product {0}, version {1}, could not be retrieved.", product, licenseVersion);
            }
        }

        /// <summary>
        /// Initializes a new instance of the ProductLicenseNotFoundException class for the given product code and code
        /// </summary>
        /// <param name="product">The product name</param>
        /// <param name="licenseVersion">The license version</param>
        /// <param name="code">The code</param>
        public ProductLicenseNotFoundException(string product, int licenseVersion, ErrorCode code)
            : this(product, string.Empty, licenseVersion, code)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProductLicenseNotFoundException class for the given product code and code
        /// </summary>
        /// <param name="product">The product name</param>
        /// <param name="productVersion">The product version</param>
        /// <param name="licenseVersion">The license version</param>
        /// <param name="code">The code</param>
        public ProductLicenseNotFoundException(string product, string productVersion, int licenseVersion, ErrorCode code)
            : this(product, productVersion, licenseVersion, null, code)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProductLicenseNotFoundException class for the given product code and code
        /// </summary>
        /// <param name="product">The product name</param>
        /// <param name="productVersion">The product version</param>
        /// <param name="licenseVersion">The license version</param>
        /// <param name="innerException">The inner exception</param>
        /// <param name="code">The code</param>
        public ProductLicenseNotFoundException(string product, string productVersion, int licenseVersion, Exception innerException, ErrorCode code)
            : base(null, code, innerException)
        {
            this.product = product;
            this.productVersion = productVersion;
            this.licenseVersion = licenseVersion;
            // Set again after the base constructor receives the same code, so the value stays
            // consistent whatever the base class does with it.
            ErrorCode = code;
        }

        /// <summary>
        /// Initializes a new instance of the ProductLicenseNotFoundException class with serialized data.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">The info parameter is null.</exception>
        /// <exception cref="SerializationException">The class name is null or HResult is zero (0).</exception>
        protected ProductLicenseNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The keys must match those written in GetObjectData; renaming either side breaks
            // deserialization of existing payloads.
            if (info != null)
            {
                product = info.GetString("product");
                productVersion = info.GetString("productVersion");
                licenseVersion = info.GetInt32("licenseVersion");
            }
        }

        /// <summary>
        /// When overridden in a derived class, sets the SerializationInfo with information about the exception.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">The info parameter is a null reference. </exception>
        /// <exception cref="SecurityException">The caller does not have the required permission. </exception>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The base class runs first, so the standard exception fields are written before the
            // custom ones.
            if (info != null)
            {
                info.AddValue("product", product);
                info.AddValue("productVersion", productVersion);
                info.AddValue("licenseVersion", licenseVersion);
            }
        }
    }
}
