/*
 * Checks the LogLevel option against six level names, ignoring case, so "warn" passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Host.Options;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.Options.Validation
{
    public class LogLevelValidationRule : IOptionValidationRule
    {
        private readonly List<string> supportedLogLevels = new List<string>
        {
            "Fatal", "Error", "Warn", "Info", "Debug", "Trace"
        };

        public ValidationRuleResult Validate(string optionName, IDictionary<string, string> options)
        {
            Require.NotNull(options, nameof(options));

            // Always looks up the "LogLevel" key, whatever optionName is passed; only the result
            // is labelled with optionName.
            options.TryGetValue("LogLevel", out var value);
            // A missing key leaves value null, and null matches no level, so it fails.
            var validate = Validate(value);

            return new ValidationRuleResult(optionName,
                $"LogLevel argument supports following values only: {String.Join(",", this.supportedLogLevels)}.", validate);
        }

        private bool Validate(String value)
        {
            return this.supportedLogLevels.Any(x => x.Equals(value, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
