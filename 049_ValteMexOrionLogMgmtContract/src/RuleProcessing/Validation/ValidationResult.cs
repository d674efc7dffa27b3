/*
 * Collects error messages in a list that is never replaced.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Validation
{
    public class ValidationResult
    {
        public readonly IList<string> Errors = new List<string>();
    }
}
