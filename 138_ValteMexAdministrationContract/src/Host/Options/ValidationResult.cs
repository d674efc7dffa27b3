/*
 * Summarizes a set of rule results: IsValid is true only when every result is valid, and an empty
 * set counts as valid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Contract.Host.Options
{
    [Serializable]
    public class ValidationResult
    {
        public bool IsValid { get; }
        public IEnumerable<ValidationRuleResult> Errors { get; }
        [SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
        public ValidationResult(IReadOnlyCollection<ValidationRuleResult> errors)
        {
            Require.NotNull(errors);
            IsValid = errors.All(item => item.IsValid);
            // Errors keeps every rule result passed in, including the valid ones, not only the
            // failures.
            Errors = errors;
        }

        public ValidationResult()
        {
            Errors = Enumerable.Empty<ValidationRuleResult>();
            IsValid = true;
        }

    }
}
