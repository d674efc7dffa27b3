/*
 * Plain model of one license: product tag, name, version text, feature names, and element limits
 * as name-count pairs.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common
{
    public class LicenseInfoModel
    {
        public string ProductTag { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public List<string> Features { get; set; }
        public List<KeyValuePair<string, int>> ElementLimits { get; set; }

        /// <summary>
        /// Both lists start empty, so a new instance has no null Features or ElementLimits until a
        /// setter assigns null.
        /// </summary>
        public LicenseInfoModel()
        {
            Features = new List<string>();
            ElementLimits = new List<KeyValuePair<string, int>>();
        }
    }

}
