/*
 * Builds an in-memory list of product descriptions from an XML document, either read from the
 * install location or passed in by the caller. Each product element becomes one ProductInfo that
 * holds its named element-count limits and its enabled feature names. The list is filled once
 * during construction and then exposed through Products.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Logging;

#endregion

namespace ValteMex.Orion.Core.Common
{
    internal class FileBasedProductInfoProvider : IProductInfoProvider
    {
        private const string DataFileName = "FeatureManagerProductInfo.xml";
        private readonly List<IProductInfo> _products = new List<IProductInfo>();

        public FileBasedProductInfoProvider()
        {

            // Loads the data file from the install folder. XDocument.Load throws if the file is
            // missing or is not well-formed XML, so construction fails with it.
            var products = XDocument.Load(Path.Combine(RegistrySettings.GetInstallLocation(), DataFileName));
            LoadProducts(products);
        }

        public FileBasedProductInfoProvider(XDocument document)
        {
            LoadProducts(document);
        }

        private void LoadProducts(XDocument document)
        {
            foreach (XElement product in document.Descendants("product").Select(p => p))
            {

                // Keeps only elementcount nodes that carry both a Name and a Max attribute, so the
                // Attribute lookups below never return null.
                var elementLimits = product.Descendants("elementcount")
                    .Where(ec => ec.Attributes("Name").Count() > 0 && ec.Attributes("Max").Count() > 0)
                    .Select(ec => new { ElementName = ec.Attribute("Name").Value, MaxElements = ec.Attribute("Max").Value }).ToList();
                // Each feature element's text, including the text of any nested elements, becomes
                // one enabled feature name.
                var features = product.Descendants("feature").Select(f => f.Value).ToList();


                ProductInfo productInfo = new ProductInfo();

                foreach (var elementLimit in elementLimits)
                {
                    int maxElements;
                    // A Max that does not parse as an integer, such as "ten", leaves maxElements
                    // at 0. That element then gets a limit of 0 rather than being skipped.
                    int.TryParse(elementLimit.MaxElements, out maxElements);
                    // An empty Name is skipped. A repeated Name is assigned again in document
                    // order.
                    if (!string.IsNullOrEmpty(elementLimit.ElementName))
                    {
                        productInfo.ElementLimits[elementLimit.ElementName] = maxElements;
                    }
                }

                productInfo.EnabledFeatures.AddRange(features);
                _products.Add(productInfo);
            }
        }

        public IEnumerable<IProductInfo> Products
        {
            // Returns the internal list itself, not a copy.
            get { return _products; }
        }
    }

}
