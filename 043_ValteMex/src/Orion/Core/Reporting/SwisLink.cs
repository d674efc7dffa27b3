/*
 * Describes one navigation link between a source and a target entity: its names, the cardinality
 * at each end, the key columns on each side and an optional flag for whether reporting may use it.
 */
using ValteMex.Reporting.Models.Selection;
using Cardinality = ValteMex.Reporting.Models.Selection.FieldCardinality;

namespace ValteMex.Orion.Core.Reporting
{
    public class SwisLink
    {
        public string Name { get; set; }
        public string LinkName { get; set; }
        public string DisplayName { get; set; }
        public Cardinality SourceCardinality { get; set; }
        public Cardinality TargetCardinality { get; set; }
        public bool IsChild { get; set; }
        public string TargetEntityName { get; set; }
        public string SourceEntityName { get; set; }        
        public string[] SourceKeyNames { get; set; }
        public string[] TargetKeyNames { get; set; }
        
        public bool? AllowReporting { get; set; }

    }
}
