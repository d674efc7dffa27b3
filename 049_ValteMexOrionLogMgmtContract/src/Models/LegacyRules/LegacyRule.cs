/*
 * Aggregates the sections of one rule: general settings, hostname, trap, community string and
 * message patterns, conditions, severity and facility, time of day, trigger threshold and a
 * sequence of actions.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
    public class LegacyRule
    {
        public General General { get; set; }

        public DnsHostname DnsHostname { get; set; }

        public TrapDetails TrapDetails { get; set; }

        public CommunityString CommunityString { get; set; }

        public Conditions Conditions { get; set; }

        public Message Message { get; set; }

        public SeverityFacility SeverityFacility { get; set; }

        public TimeOfDay TimeOfDay { get; set; }

        public TriggerThreshold TriggerThreshold { get; set; }

        public IEnumerable<LegacyAction> Actions { get; set; }
    }
}
