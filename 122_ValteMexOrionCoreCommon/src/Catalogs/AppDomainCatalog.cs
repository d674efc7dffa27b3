/*
 * Builds a composition catalog from the assemblies already loaded into the current application
 * domain. It keeps only assemblies that CatalogsHelper.IsFromValteMex accepts and that hold at
 * least one part. The first read of Parts runs the scan and caches the resulting array, so an
 * assembly loaded later never adds parts. A failure in one assembly is logged and skipped, so the
 * other assemblies still contribute.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Reflection;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.Catalogs
{
    public class AppDomainCatalog : ComposablePartCatalog
    {
        private static readonly Log _log = new Log();
        /// <summary>
        /// Cached snapshot of every accepted part. It is null until the first Parts read and is not
        /// reassigned after that.
        /// </summary>
        private ComposablePartDefinition[] _parts;

        private ComposablePartDefinition[] LoadCatalog()
        {
            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("Starting loading MEF parts from app domain ...");
            }
            var aggregateCatalog = new AggregateCatalog();

            // GetAssemblies returns only what is loaded at this moment, and nothing here loads
            // more. An assembly that has not yet been touched therefore contributes nothing.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.DebugFormat("Loading parts from assembly: {0}", assembly.FullName);
                    }

                    if (!CatalogsHelper.IsFromValteMex(assembly))
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.DebugFormat("Assembly: {0} not added into MEF catalog, it is not from SWI", assembly.FullName);
                        }
                        continue;
                    }
                    var assemblyCatalog = new AssemblyCatalog(assembly);

                    // An assembly that exposes no parts is skipped, so the aggregate holds only
                    // catalogs with content.
                    if (assemblyCatalog.Parts.ToList().Count <= 0) continue;
                    aggregateCatalog.Catalogs.Add(assemblyCatalog);

                    if (_log.IsDebugEnabled)
                    {
                        _log.DebugFormat("Assembly: {0} successfully added into MEF catalog", assembly.FullName);
                    }
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // A type-load failure is logged at info level along with each loader
                    // exception. The outer exception alone does not say which types failed.
                    _log.Info($"Can't load MEF parts from assembly: {assembly.FullName}. See LoaderExceptions bellow. ", ex);

                    foreach (var loaderException in ex.LoaderExceptions)
                    {
                        _log.Info($"Loader exception from assembly: {assembly.FullName}", loaderException);
                    }
                }
                catch (BadImageFormatException ex)
                {
                    _log.Info($"Can't load MEF parts from assembly: {assembly.FullName}. FusionLog: {ex.FusionLog}. ", ex);
                }
                catch (Exception ex)
                {
                    _log.Error($"Can't load MEF parts from assembly: {assembly.FullName} ", ex);
                }
            }

            // The parts are copied into an array, so the aggregate catalog is dropped and the
            // array is the only result kept.
            return aggregateCatalog.Parts.ToArray();
        }

        public override System.Linq.IQueryable<ComposablePartDefinition> Parts
        {
            get
            {
                if (_parts == null)
                {
                    _parts = LoadCatalog();
                }

                return _parts.AsQueryable();
            }
        }

    }
}
