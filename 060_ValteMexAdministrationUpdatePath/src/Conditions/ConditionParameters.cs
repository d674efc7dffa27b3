using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;
using System.Collections.Generic;

namespace ValteMex.Administration.UpdatePathResolver.Conditions
{
    /// <summary>
    /// For internal use only.
    /// </summary>
    public class ConditionParameters
    {
        /// <summary>
        /// Gets or sets the installed products.
        /// </summary>
        public IEnumerable<ProductModel> InstalledProducts { get; set; }

        /// <summary>
        /// Gets or sets the products selected by user.
        /// </summary>
        public IEnumerable<ProductModel> ProductsSelectedByUser { get; set; }

        /// <summary>
        /// Gets or sets the os version.
        /// </summary>
        public OsVersions OsVersion { get; set; }

        /// <summary>
        /// Gets or sets the database version.
        /// </summary>
        public DbVersions DbVersion { get; set; }
    }
}
