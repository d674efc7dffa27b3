/*
 * Holds a silence interval, starting as zero seconds, and equals another instance when their
 * intervals have the same unit and value.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing
{
    public class RuleFloodProtection
    {
        public TimeInterval SilenceTimeInterval { get; set; } = new TimeInterval();

        public override bool Equals(Object obj)
        {
            var ruleFloodProtection = obj as RuleFloodProtection;
            return ruleFloodProtection != null && SilenceTimeInterval.Equals(ruleFloodProtection.SilenceTimeInterval);
        }

        public override int GetHashCode()
        {
            // Yields 0 when the interval is null.
            return SilenceTimeInterval?.GetHashCode() ?? 0;
        }
    }
}
