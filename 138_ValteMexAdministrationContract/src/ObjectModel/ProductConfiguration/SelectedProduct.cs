/*
 * A product chosen for installation, with a version and flags for the mandatory, system-selected
 * and update cases. Both value constructors upper-case the ID and check their inputs, while the
 * parameterless one, which Json.NET can use, sets nothing and checks nothing. The version goes
 * through VersionJsonConverter in JSON.
 */
using System;
using System.Diagnostics;
using Newtonsoft.Json;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model.JsonConverters;

namespace ValteMex.Administration.Contract.ObjectModel.ProductConfiguration
{
    [DebuggerDisplay(
        "ProductId = {ProductId}, Version = {Version}, HasBeenSelectedBySystem = {HasBeenSelectedBySystem}")]
    public class SelectedProduct
    {
        public SelectedProduct() { }

        /// <summary>
        /// new Version(version) runs before the other constructor's checks, so a null or malformed
        /// string throws from Version itself; "abc" with "2020.2" gives ProductId "ABC" and Version
        /// 2020.2.
        /// </summary>
        public SelectedProduct(string productId, string version, string name = null, bool productToUpdate = false, bool isMandatory = false, bool hasBeenSelectedBySystem = false, string displayVersion = null)
            : this(productId, new Version(version), name, productToUpdate, isMandatory, hasBeenSelectedBySystem, displayVersion)
        {
        }

        public SelectedProduct(string productId, Version version, string name = null, bool productToUpdate = false, bool isMandatory = false, bool hasBeenSelectedBySystem = false, string displayVersion = null)
        {
            Require.NotEmpty(productId, "productId");
            Require.NotNull(version, "version");

            // keep product IDs in upper case as ProductModel because SettingsSessionService
            // deserializes the JSON file directly into collection of IDs instead of collection of SelectedProducts
            ProductId = productId.ToUpperInvariant();
            Version = version;
            HasBeenSelectedBySystem = hasBeenSelectedBySystem;
            Name = name;
            IsMandatory = isMandatory;
            DisplayVersion = displayVersion;
            ProductToUpdate = productToUpdate;
        }

        /// <summary>
        /// The setter does not upper-case, so IDs assigned here or read from JSON keep their case.
        /// </summary>
        public string ProductId { get; set; }

        [JsonConverter(typeof(VersionJsonConverter))]
        public Version Version { get; set; }

        public string DisplayVersion { get; set; }

        public string Name { get; set; }

        public bool IsMandatory { get; set; }

        public bool HasBeenSelectedBySystem { get; set; }

        public bool ProductToUpdate { get; set; }
    }
}
