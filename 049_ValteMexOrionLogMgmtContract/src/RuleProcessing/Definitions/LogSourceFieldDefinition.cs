/*
 * A settable description of one log source field: name, display name and order, data format and
 * type, plus the FieldValueSource that supplies its values.
 */
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;
using ValteMex.Orion.LogMgmt.Contract.RuleProcessing.LogSourceFields;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Definitions
{
    public class LogSourceFieldDefinition : ILogSourceFieldDefinition
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public DataFormat DataFormat { get; set; }
        public DataType DataType { get; set; }
        public int DisplayOrder { get; set; }
        public FieldValueSource ValueSource { get; set; }
    }
}
