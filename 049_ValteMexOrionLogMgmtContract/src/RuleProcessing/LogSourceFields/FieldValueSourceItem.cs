/*
 * Pairs a name with a field value.
 */
using ValteMex.Orion.LogMgmt.Contract.Models;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.LogSourceFields
{
    public class FieldValueSourceItem : IFieldValueSourceItem
    {
        public string Name { get; set; }
        public IFieldValue Value { get; set; }

        /// <summary>
        /// Write-only: wraps any object in a FieldValue whose type is inferred from the object's
        /// runtime type.
        /// </summary>
        public object ValueObject
        {
            set
            {
                Value = new FieldValue(value);
            }
        }
    }
}
