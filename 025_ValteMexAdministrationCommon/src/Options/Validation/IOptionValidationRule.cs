/*
 * Declares a rule that checks one named option against the whole option dictionary and returns a
 * ValidationRuleResult.
 */
using ValteMex.Administration.Contract.Host.Options;
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Options.Validation
{
    public interface IOptionValidationRule
    {
        ValidationRuleResult Validate(string optionName, IDictionary<string, string> options);
    }
}
