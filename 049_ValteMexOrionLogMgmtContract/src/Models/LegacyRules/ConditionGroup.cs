/*
 * Bundles a sequence of conditions with a group setting for the group.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
    public class ConditionGroup
    {
        public GroupSetting GroupSetting { get; set; }

        public IEnumerable<Condition> Conditions { get; set; }
    }
}
