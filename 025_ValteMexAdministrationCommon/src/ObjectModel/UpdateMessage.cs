/*
 * One message with a display type, a category and a dictionary of named values.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common.ObjectModel
{
    public class UpdateMessage
    {
        public MessageDisplayType DisplayType { get; set; }
        public MessageCategory Category { get; set; }
        public Dictionary<string, object> MessageData { get; set; }
    }
}
