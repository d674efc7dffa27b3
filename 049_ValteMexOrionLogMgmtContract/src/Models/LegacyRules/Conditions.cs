/*
 * Holds a rule's conditions as a sequence of condition groups.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
    public class Conditions
    {
        public IEnumerable<ConditionGroup> ConditionGroups { get; set; }
    }
}
