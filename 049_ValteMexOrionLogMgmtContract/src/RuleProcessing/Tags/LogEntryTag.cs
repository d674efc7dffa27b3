/*
 * A settable tag with an ID, a name, a color index and a key.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Tags
{
    public class LogEntryTag : ILogEntryTag
    {
        public LogEntryTag()
        {
        }

        /// <summary>
        /// Copy constructor: copies all four members from any ILogEntryTag, and throws
        /// ArgumentNullException for null instead of producing an empty tag.
        /// </summary>
        public LogEntryTag(ILogEntryTag definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            Name = definition.Name;
            ColorIndex = definition.ColorIndex;
            LogEntryTagID = definition.LogEntryTagID;
            Key = definition.Key;
        }

        public short LogEntryTagID { get; set; }
        public string Name { get; set; }
        public byte ColorIndex { get; set; }
        public string Key { get; set; }
    }
}
