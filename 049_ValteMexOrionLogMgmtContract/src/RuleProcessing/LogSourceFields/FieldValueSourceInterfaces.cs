/*
 * Value source of a field: named IFieldValue items, plus a ValueSwql string.
 */
using System.Collections.Generic;
using ValteMex.Orion.LogMgmt.Contract.Models;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.LogSourceFields
{
    public interface IFieldValueSource
    {
        IList<IFieldValueSourceItem> Values { get; set; }
        string ValueSwql { get; set; }
    }

    /// <summary>
    /// One named choice pairing a label with its IFieldValue.
    /// </summary>
    public interface IFieldValueSourceItem
    {
        string Name { get; set; }
        IFieldValue Value { get; set; }
    }
}
