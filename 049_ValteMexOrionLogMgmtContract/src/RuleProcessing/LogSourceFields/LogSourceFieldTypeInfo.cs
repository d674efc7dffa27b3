/*
 * Carries a field's data format together with its data type, both freely settable.
 */
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.LogSourceFields
{
    public class LogSourceFieldTypeInfo
    {
        public DataFormat DataFormat { get; set; }

        public DataType DataType { get; set; }
    }
}
