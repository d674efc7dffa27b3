/*
 * Holds module license filter configurations and answers which modules they name and which related
 * modules belong to a given module. Configurations come either through the constructor or, via
 * Instance, from a business layer proxy created on first access and disposed once the filters are
 * fetched. The constructor logs the loaded module names and warns when names repeat ignoring case.
 * Lookups use the first matching configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Common.Threading;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Interfaces;
using ValteMex.Orion.Core.Common.Proxy.BusinessLayer;

namespace ValteMex.Orion.Core.Common
{
    public class ModuleLicenseFilterService : IModuleLicenseFilterService
    {
        private static readonly Log Log = new Log();
        private readonly IEnumerable<IModuleLicenseFilter> configs;

        protected static void HandleException(Exception ex)
        {
            Log.Error(ex);
        }

        /// <summary>
        /// This is a helper for accessing service if using it using only DI is not an option. Try not to use it if it can be avoided.
        /// </summary>
        public static ModuleLicenseFilterService Instance => lazy.Value;

        /// <summary>
        /// The factory opens a proxy, reads the filters and disposes the proxy before returning the
        /// service. HandleException, handed to the proxy creator, only logs what it receives.
        /// </summary>
        private static readonly LazyWithoutExceptionCache<ModuleLicenseFilterService> lazy = 
            new LazyWithoutExceptionCache<ModuleLicenseFilterService>(() =>
            {
                using (var proxy = CoreBusinessLayerProxyCreatorFactory.GetCreator().Create(HandleException))
                {
                    return new ModuleLicenseFilterService(proxy.GetModuleLicenseFilters());
                }
            });
        
        public ModuleLicenseFilterService(IEnumerable<IModuleLicenseFilter> moduleFilterConfigs)
        {
            configs = moduleFilterConfigs ?? throw new ArgumentNullException(nameof(moduleFilterConfigs));

            // Names are uppercased invariantly before Distinct, so Nta and NTA appear once in the
            // log line; a null module stays null.
            var modules = configs.Select(m => m.Module?.ToUpperInvariant()).Distinct().ToArray();
            var loadedModules = string.Join(", ", modules);
            Log.Info($"Loaded congfigurations for module(s): {loadedModules}");

            // Grouping uses the same uppercased key, so the repeats warned about here are the ones
            // the case-insensitive lookup in GetRelatedModules would collide on.
            var repeatedModules = configs
                .GroupBy(c => c.Module?.ToUpperInvariant())
                .Where(pair => pair.Count() > 1)
                .Select(pair => pair.Key)
                .ToArray();

            if (repeatedModules.Length > 0)
            {
                var repeatedModulesString = string.Join(", ", repeatedModules);
                Log.Warn($"Found multiple configurations for module(s): {repeatedModulesString}. Only first found configuration is used therefore filtering of licenses might not work as expected.");
            }
        }

        public IEnumerable<string> GetEvalModules()
        {
            // Returns every configured module name as stored, including repeats and nulls, not the
            // distinct list logged above.
            return configs.Select(c => c.Module);
        }

        public IEnumerable<string> GetRelatedModules(string module)
        {
            // OrdinalIgnoreCase with FirstOrDefault means the first matching configuration wins.
            // An unknown module, or a match whose RelatedModules is null, gives an empty sequence.
            return configs.FirstOrDefault(c => string.Equals(c.Module, module, StringComparison.OrdinalIgnoreCase))?.RelatedModules ?? Enumerable.Empty<string>();
        }
    }
}
