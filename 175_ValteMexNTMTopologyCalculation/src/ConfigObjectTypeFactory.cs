using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Topology.Calculation.Models;

namespace ValteMex.NTM.Topology.Calculation
{
    /// <summary>
    /// The data provider configuration keys that name a type to create.
    /// </summary>
    public static class KnownConfigs
    {
        public static readonly string TopologyConnectionBuilder = "TopologyConnectionBuilder";
    }

    /// <summary>
    /// Creates the object whose type (an assembly-qualified name) the data provider configuration gives
    /// under a key.
    /// </summary>
    public static class ConfigObjectTypeFactory
    {
        /// <summary>
        /// Null when the key is absent, the type is unknown or is not a T.
        /// </summary>
        public static T CreateInstanse<T>(List<ProviderConfig> config, string key) where T : class
        {
            var entry = config?.FirstOrDefault(c => c.Key == key);
            var type = entry == null || string.IsNullOrEmpty(entry.Value) ? null : Type.GetType(entry.Value, false);
            return type == null ? null : Activator.CreateInstance(type) as T;
        }
    }
}
