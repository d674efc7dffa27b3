/*
 * Log source field as used in rules: ID, filterability, labels, rank, extraction flag, type info,
 * value selection mode, owning entity and value source.
 */
using ValteMex.Orion.LogMgmt.Contract.Models;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.LogSourceFields
{
    public interface ILogSourceField
    {
        short Id { get; set; }

        bool IsFilterable { get; set; }

        string Label { get; set; }

        string DisplayName { get; set; }

        int Rank { get; set; }

        bool IsExtracted { get; set; }

        LogSourceFieldTypeInfo TypeInfo { get; set; }

        ValueSelectMode ValueSelectMode { get; set; }

        FieldEntity FieldEntity { get; set; }

        FieldValueSource ValueSource { get; set; }
    }
}
