/*
 * Tag with a short ID, name, key and a byte color index.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Tags
{
    public interface ILogEntryTag
    {
        Int16 LogEntryTagID { get; set; }

        String Name { get; set; }

        String Key { get; set; }

        Byte ColorIndex { get; set; }
    }
}
