/*
 * Carries a validator's outcome. The private constructor leaves only two ways to build one:
 * Success, with a null FailureResult, and Failure, which throws on a null result. As a result, any
 * instance whose IsSuccess is false holds a non-null FailureResult.
 */
using System;
using ValteMex.Orion.ActiveDiagnostics.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability.WebsiteSettingsCollectionValidators
{
    internal class ValidationResult
    {
        private ValidationResult(bool isSuccess, IDiagnosticResult failureResult)
        {
            IsSuccess = isSuccess;
            FailureResult = failureResult;
        }

        public bool IsSuccess { get; }

        public IDiagnosticResult FailureResult { get; }

        public static ValidationResult Success()
        {
            return new ValidationResult(true, null);
        }

        public static ValidationResult Failure(IDiagnosticResult failureResult)
        {
            if (failureResult == null)
            {
                throw new ArgumentNullException(nameof(failureResult));
            }

            return new ValidationResult(false, failureResult);
        }
    }
}
