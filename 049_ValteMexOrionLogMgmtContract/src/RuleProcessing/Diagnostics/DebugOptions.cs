/*
 * Holds a DebugOption flag set and exposes one boolean per checked flag; the flags change only
 * through the constructor or AddDebugOption.
 */
using Newtonsoft.Json;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Diagnostics
{
    public class DebugOptions
    {
        public DebugOptions()
        {
        }

        /// <summary>
        /// Json.NET uses this constructor to restore Options, whose setter is private; the derived
        /// booleans are left out of the JSON.
        /// </summary>
        [JsonConstructor]
        public DebugOptions(DebugOption options)
        {
            Options = options;
        }

        /// <summary>
        /// Bitwise OR, so adding the same flag twice has no further effect.
        /// </summary>
        public void AddDebugOption(DebugOption option)
        {
            Options = Options | option;
        }

        [JsonIgnore]
        public bool CheckDisabledRules => (Options & DebugOption.CheckDisableRules) == DebugOption.CheckDisableRules;

        [JsonIgnore]
        public bool CheckUnsupportedRules => (Options & DebugOption.CheckUnsupportedRules) == DebugOption.CheckUnsupportedRules;

        [JsonIgnore]
        public bool SkipActionExecution => (Options & DebugOption.SkipActionExecution) == DebugOption.SkipActionExecution;

        public DebugOption Options { get; private set; }
    }
}
