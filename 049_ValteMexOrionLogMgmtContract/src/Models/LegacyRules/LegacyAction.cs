/*
 * An action of a rule: a type name plus read-only string settings.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
    public class LegacyAction
    {
        public string ActionType { get; set; }

        public IReadOnlyDictionary<string, string> Settings { get; set; }
    }
}
