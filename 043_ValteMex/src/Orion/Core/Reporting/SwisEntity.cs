/*
 * Holds schema metadata for one entity: its names, base types, reporting flags and list of
 * properties. The constructor starts with an empty property list and IsReportingNavigation set to
 * true, while BaseTypes and BaseTypesAll stay null until assigned. Property lookup by name ignores
 * case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Reporting
{
    public class SwisEntity
    {
        public SwisEntity()
        { 
            Properties = new List<SwisProperty>();
            IsReportingNavigation = true;
        }
        public string DisplayName { get; set; }
        public string DisplayNamePlural { get; set; }
        public string FullName { get; set; }
        public string Name { get; set; }
        public string BaseType { get; set; }
        public bool? IsReportingSource { get; set; }
        public bool? IsReportingSourceEntity { get; set; }
        public bool? IsReportingSourceDynamic { get; set; }
        public bool? IsReportingLabel { get; set; }
        public bool? IsReporting { get; set; }
        public bool Federate { get; set; }
        public List<SwisProperty> Properties { get; set; }
        public List<SwisEntityBaseType> BaseTypes { get; set; }
        public List<string> BaseTypesAll { get; set; }

        /// <summary>
        /// Unlike TryGetProperty, a name with no matching property throws KeyNotFoundException.
        /// </summary>
        public SwisProperty this[string propertyName]
        {
            get
            {
                SwisProperty property;
                if (!TryGetProperty(propertyName, out property))
                    throw new KeyNotFoundException("Unknown property " + propertyName);
                return property;
            }
        }

        public bool TryGetProperty(string propertyName, out SwisProperty property)
        {
            // Returns the first property whose name matches in a case-insensitive ordinal
            // comparison; for example, "cpuload" finds "CPULoad". If Properties has been set to
            // null, this throws.
            property = Properties.FirstOrDefault(n => string.Equals(n.Name, propertyName, StringComparison.OrdinalIgnoreCase));
            return property != null;
        }
        public bool IsAbstract { get; set; }
        public bool? IsReportingGroup { get; set; }
        public bool IsReportingNavigation { get; set; }
    }    
}
