/*
 * Secondary source with numeric ID, identity and label; equality against other secondary sources
 * is part of the contract.
 */
using System;
using ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Conditions;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public interface ILogEntrySecondarySource : IEquatable<ILogEntrySecondarySource>
    {
        int LogEntrySecondarySourceID { get; set; }
        string Identity { get; set; }
        string Label { get; set; }     
    }
}
