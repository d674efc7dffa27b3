/*
 * Defines when a rule is active: a start moment, an end moment and the active days. Setting
 * ActiveFrom or ActiveTo also stores its local time of day. That local time is not serialized and
 * is recomputed whenever deserialization sets the date.
 */
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;
using Newtonsoft.Json;
using System;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing
{
    public class RuleTimeWindow
    {
        private DateTime activeFrom;
        private DateTime activeTo;

        /// <summary>
        /// Activation rule start date
        /// </summary>
        public DateTime ActiveFrom
        {
            get { return activeFrom; }
            set
            {
                activeFrom = value;
                // ToLocalTime treats an Unspecified kind as UTC; for example, 06:00 UTC on a host
                // at UTC+2 gives a local TimeSpan of 08:00.
                ActiveFromLocal = activeFrom.ToLocalTime().TimeOfDay;
            }
        }

        /// <summary>
        /// Activation rule end date
        /// </summary>
        public DateTime ActiveTo
        {
            get
            {
                return activeTo;
            }
            set
            {
                activeTo = value;
                ActiveToLocal = activeTo.ToLocalTime().TimeOfDay;
            }
        }

        /// <summary>
        /// Local representation of ActiveFrom
        /// </summary>
        [JsonIgnore]
        public TimeSpan ActiveFromLocal { get; private set; }

        /// <summary>
        /// Local representation of ActiveTo
        /// </summary>
        [JsonIgnore]
        public TimeSpan ActiveToLocal { get; private set; }

        /// <summary>
        /// Activation rule days of week
        /// </summary>
        public DaysOfWeek ActiveDays { get; set; }

        /// <summary>
        /// Compares the days and both stored dates; DateTime equality ignores Kind, and the local
        /// times are not compared.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var ruleTimeWindow = obj as RuleTimeWindow;
            return ruleTimeWindow != null &&
                ActiveDays == ruleTimeWindow.ActiveDays &&
                activeFrom == ruleTimeWindow.ActiveFrom &&
                ActiveTo == ruleTimeWindow.ActiveTo;
        }

        public override int GetHashCode()
        {
            // Combines the same three members with the multiplier 397.
            return (((ActiveDays.GetHashCode() * 397) ^ activeFrom.GetHashCode()) * 397) ^ ActiveTo.GetHashCode();
        }
    }
}
