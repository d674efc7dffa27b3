/*
 * Rule settings: id, name, enabled flag, source type, optional server value and source IP
 * addresses in one string.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
    public class General
    {
        public Guid RuleId { get; set; }

        public string Name { get; set; }

        public bool IsEnabled { get; set; }

        public string SourceType { get; set; }

        public int? ApplyToServer { get; set; }

        public string SourceIpAddresses { get; set; }
    }
}
