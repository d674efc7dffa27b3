/*
 * Optional trigger threshold, window and suppress duration; each may be null.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
    public class TriggerThreshold
    {
        public int? Threshold { get; set; }

        public float? Window { get; set; }

        public float? SuppressDuration { get; set; }
    }
}
