/*
 * Carries three settable collections together: a map from strings to string lists, predefined
 * custom properties and reserved words.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs
{
    internal sealed class PropertiesContext
    {
        public Dictionary<string, List<string>> SystemProperties { get; set; }
        public List<PredefinedCustomProperty> PredefinedCustomProperties { get; set; }
        public IEnumerable<string> ReservedWords { get; set; }
    }
}
