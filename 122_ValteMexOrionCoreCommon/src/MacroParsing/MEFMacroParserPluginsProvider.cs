/*
 * Collects every exported IMacroParserPlugin into one lazily created, process-wide provider
 * through MEF. Construction composes against the "MacroParsing" plugin catalog first and falls
 * back to the app-domain catalog only when no plugin was found. The fallback overwrites both the
 * container and the plugin list. Exports such as ReportingMacroParserPlugin are found this way.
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
    public class MEFMacroParserPluginsProvider : IMacroParserPluginsProvider
    {
        private static readonly Lazy<MEFMacroParserPluginsProvider> instance = new Lazy<MEFMacroParserPluginsProvider>(() => new MEFMacroParserPluginsProvider());
        [ImportMany(typeof(IMacroParserPlugin))] private IEnumerable<IMacroParserPlugin> plugins;
        private CompositionContainer container;
        public static MEFMacroParserPluginsProvider Instance { get { return instance.Value; } }

        private MEFMacroParserPluginsProvider()
        {
            // Compose with mef plugins parts
            ComposeParts(MEFPluginsLoader.Instance.GetCatalogForArea("MacroParsing"));

            if (!this.GetPlugins().Any())
            {
                // Compose with app domain parts
                ComposeParts(AppDomainCatalogSingleton.Instance);
            }
        }

        public IEnumerable<IMacroParserPlugin> GetPlugins()
        {
            return this.plugins;
        }

        private void ComposeParts(ComposablePartCatalog catalog)
        {
            this.container = new CompositionContainer(catalog);
            // SatisfyImportsOnce fills the plugins field without registering this object for
            // recomposition, so later catalog changes don't update the list.
            this.container.SatisfyImportsOnce(this);
        }
    }
}
