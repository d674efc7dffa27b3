/*
 * Holds a message count and a time window, which starts as zero seconds.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing
{
    public class RuleTriggerThreshold
    {
        public TimeInterval TimeWindow { get; set; } = new TimeInterval();

        public int MessageCount { get; set; }

        public override bool Equals(Object obj)
        {
            var ruleTriggerThreshold = obj as RuleTriggerThreshold;
            // Equal only when the counts match and both windows have the same unit and value;
            // GetHashCode combines the same two members.
            return ruleTriggerThreshold != null &&
                MessageCount == ruleTriggerThreshold.MessageCount &&
                TimeWindow.Equals(ruleTriggerThreshold.TimeWindow);
        }

        public override int GetHashCode()
        {
            return (MessageCount.GetHashCode() * 397) ^ TimeWindow.GetHashCode();
        }
    }
}
