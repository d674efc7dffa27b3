using System.Collections.Generic;
using ValteMex.Administration.Contract.Host.Options;

namespace ValteMex.Administration.Common.Options.Validation
{
    public abstract class BaseValidationRule : IOptionValidationRule
    {
        /// <summary>
        /// Validates option's value.
        /// </summary>
        /// <param name="optionName">Option name that is being validated</param>
        /// <param name="value">Option's value that is being validated</param>
        /// <returns>Validation result</returns>
        protected abstract ValidationRuleResult Validate(string optionName, string value);

        /// <summary>
        /// Validates option.
        /// </summary>
        /// <param name="optionName">Option name that is being validated</param>
        /// <param name="options">Dictionary of all known options.</param>
        /// <returns>Validation result</returns>
        public ValidationRuleResult Validate(string optionName, IDictionary<string, string> options)
        {
            // The indexer throws if the option is missing, so callers must only validate options
            // present in the dictionary.
            var value = options[optionName];

            return Validate(optionName, value);
        }
    }
}
