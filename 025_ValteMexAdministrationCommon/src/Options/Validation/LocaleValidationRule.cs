/*
 * Accepts only en-US, de-DE or ja-JP as a locale, in any letter case; for example, "EN-us" passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Host.Options;

namespace ValteMex.Administration.Common.Options.Validation
{
    internal class LocaleValidationRule : BaseValidationRule
    {
        private readonly List<string> supportedLocales = new List<string>
        {
            "en-US", "de-DE", "ja-JP"
        };

        protected override ValidationRuleResult Validate(string optionName, string value)
        {
            // A null value matches no entry and fails; the message lists the values joined by
            // commas.
            return new ValidationRuleResult(optionName,
                     $"Locale argument supports following values only: {String.Join(",", this.supportedLocales)}.",
                     this.supportedLocales.Any(x => x.Equals(value, StringComparison.InvariantCultureIgnoreCase)));
        }
    }
}
