/*
 * Which entity a field belongs to: message source, log entry or log entry field.
 */
namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.LogSourceFields
{
    public enum FieldEntity
    {
        Unknown,
        MessageSource,
        LogEntry,
        LogEntryField
    }
}
