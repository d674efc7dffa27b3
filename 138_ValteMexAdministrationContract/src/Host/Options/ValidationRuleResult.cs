/*
 * Immutable outcome of one validation rule: the option it checked, a message, and whether the rule
 * passed.
 */
using System;

namespace ValteMex.Administration.Contract.Host.Options
{
    [Serializable]
    public class ValidationRuleResult
    {
        public string OptionName { get; }
        public string Message { get; }
        public bool IsValid { get; }

        public ValidationRuleResult(string optionName, string message, bool isValid)
        {
            OptionName = optionName;
            IsValid = isValid;
            Message = message;
        }
    }
}
