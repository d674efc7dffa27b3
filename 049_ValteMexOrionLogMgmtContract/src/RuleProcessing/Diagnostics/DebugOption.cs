/*
 * Flags of rule debug options; StringEnumConverter makes Json.NET write names, so
 * CheckDisableRules | SkipActionExecution (5) becomes "CheckDisableRules, SkipActionExecution".
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Diagnostics
{
    [Flags]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DebugOption
    {
        None = 0,
        CheckDisableRules = 1,
        CheckUnsupportedRules = 2,
        SkipActionExecution = 4
    }
}
