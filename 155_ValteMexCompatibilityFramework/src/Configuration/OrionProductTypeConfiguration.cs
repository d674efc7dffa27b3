/*
 * Holds product-type rules parsed from the embedded OrionProductTypes JSON, with one process-wide
 * instance loaded on first access.
 */
using System;
using System.Web.Script.Serialization;
using ValteMex.Compatibility.Framework.Configuration;
using ValteMex.Compatibility.Framework.Interfaces;

namespace ValteMex.Compatibility.Framework.Configuration
{
    public class OrionProductTypeConfiguration
    {
        public const string OrionProductTypeConfigId = "OrionProductTypes";
        public ProductTypeRule[] Rules { get; set; }
        /// <summary>
        /// Lazy&lt;T&gt; defaults to thread-safe initialization, so the resource is parsed once; if
        /// Load throws, Lazy caches that exception and every later Instance read rethrows it.
        /// </summary>
        private static readonly Lazy<OrionProductTypeConfiguration> instance = new Lazy<OrionProductTypeConfiguration>(() => Load(new ConfigurationLoader()));

        public static OrionProductTypeConfiguration Instance
        {
            get { return instance.Value; }
        }

        /// <summary>
        /// Takes the loader as a parameter so content can come from a source other than embedded
        /// resources.
        /// </summary>
        public static OrionProductTypeConfiguration Load(IConfigurationLoader loader)
        {
            if (loader == null)
                throw new ArgumentNullException("loader");
            var serializer = new JavaScriptSerializer();
            return serializer.Deserialize<OrionProductTypeConfiguration>(loader.GetContent(OrionProductTypeConfigId));
        }
    }

    public class ProductTypeRule
    {
        public string ProductType { get; set; }
        public string[] AllowInstallTo { get; set; }
        public string[] LogicalGroup { get; set; }
    }
}
