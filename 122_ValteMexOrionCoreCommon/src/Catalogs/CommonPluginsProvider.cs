/*
 * Supplies plugin areas built in memory rather than read from files. Each constructor fixes the
 * sequence, and ReadAreas returns that same sequence unchanged on every call.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Catalogs
{
    internal class CommonPluginsProvider : IPluginsInfoProvider
    {
        private readonly IEnumerable<PluginsArea> _plugins = null;

        public CommonPluginsProvider(PluginsArea plugins)
        {
            if (plugins == null)
            {
                throw new ArgumentNullException("plugins");
            }

            // The single area is wrapped in a one-element array, so ReadAreas still returns a
            // sequence.
            _plugins = new[] { plugins };
        }

        public CommonPluginsProvider(IEnumerable<PluginsArea> plugins)
        {
            if (plugins == null)
            {
                throw new ArgumentNullException("plugins");
            }

            // The caller's sequence is stored by reference. Later changes to it, or a lazy query
            // that runs again on each enumeration, show through ReadAreas.
            _plugins = plugins;
        }

        /// <summary>
        /// The string overloads do not check for null. A null path becomes a plugin whose
        /// AssemblyPath is null.
        /// </summary>
        public CommonPluginsProvider(string areaName, string assemblyPath)
        {
            _plugins = new[]{ new PluginsArea()
                {
                    Name = areaName, Plugins = new List<Plugin>()
                    {
                        new Plugin()
                        {
                            AssemblyPath = assemblyPath
                        }
                    }
                }

            };
        }

        /// <summary>
        /// Each path becomes one plugin in a single area, and no paths gives an area with an empty
        /// list. A null array throws in the foreach. A call with exactly one path binds to the
        /// previous overload instead.
        /// </summary>
        public CommonPluginsProvider(string areaName, params string[] assemblyPaths)
        {
            var plugins = new List<Plugin>();
            foreach (var assemblyPath in assemblyPaths)
            {
                plugins.Add(new Plugin()
                {
                    AssemblyPath = assemblyPath
                });
            }

            _plugins = new[]{ new PluginsArea()
                {
                    Name = areaName, Plugins = plugins
                }
            };
        }

        public IEnumerable<PluginsArea> ReadAreas()
        {
            return _plugins;
        }
    }
}
