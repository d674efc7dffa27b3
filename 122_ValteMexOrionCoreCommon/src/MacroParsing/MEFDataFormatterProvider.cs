/*
 * Builds one lazily created, process-wide list of IDataFormatter implementations through MEF. The
 * private constructor first composes against the plugin catalog for the "MacroParsing" area. Only
 * when that yields no formatters does it compose again against the app-domain catalog, which
 * replaces both the container and the imported list. GetDataFormatters returns whatever list the
 * last composition filled.
 */
using ValteMex.Orion.Core.Common.Catalogs;
using ValteMex.Orion.Core.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;

namespace ValteMex.Orion.Core.Common.MacroParsing
{
    public class MEFDataFormatterProvider : IDataFormatterProvider
    {
        /// <summary>
        /// Lazy&lt;T&gt; built from a factory is thread-safe by default, so the constructor and its
        /// compositions run once per process.
        /// </summary>
        private static readonly Lazy<MEFDataFormatterProvider> instance = new Lazy<MEFDataFormatterProvider>(() => new MEFDataFormatterProvider());
        [ImportMany(typeof(IDataFormatter))] private IEnumerable<IDataFormatter> formatters;
        private CompositionContainer container;
        public static MEFDataFormatterProvider Instance { get { return instance.Value; } }

        private MEFDataFormatterProvider()
        {
            // Compose with mef plugins parts
            ComposeParts(MEFPluginsLoader.Instance.GetCatalogForArea("MacroParsing"));

            if (!this.GetDataFormatters().Any())
            {
                // Compose with app domain parts
                ComposeParts(AppDomainCatalogSingleton.Instance);
            }
        }

        public IEnumerable<IDataFormatter> GetDataFormatters()
        {
            return this.formatters;
        }

        private void ComposeParts(ComposablePartCatalog catalog)
        {
            this.container = new CompositionContainer(catalog);
            this.container.ComposeParts(this);
        }
    }
}
