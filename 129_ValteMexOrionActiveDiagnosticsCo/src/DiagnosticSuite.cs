/*
 * Base class for diagnostic suites, giving derived classes protected helpers that build
 * DiagnosticResult objects with a given status and explanation. Each format overload checks its
 * format for null and formats it with the current culture. It then hands the text to the
 * plain-string overload of the same status, which also rejects null. The WithResolution helpers
 * build a result the same way and then add resolution text. The two delegate types describe the
 * signature the format-string helpers share.
 */
using System;
using System.Globalization;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    public abstract class DiagnosticSuite
    {
        public delegate DiagnosticResult SuccessFormatDelegate(string explanationFormat, params object[] args);

        public delegate DiagnosticResult FailureFormatDelegate(string explanationFormat, params object[] args);

        /// <summary>
        /// A call with one string binds to this overload rather than the params one, because C#
        /// prefers a method applicable in its normal form, so braces in plain text such as "{0}"
        /// are not read as placeholders.
        /// </summary>
        protected DiagnosticResult Failure(string explanation)
        {
            if (explanation == null)
            {
                throw new ArgumentNullException("explanation");
            }
            return new DiagnosticResult
            {
                Explanation = explanation,
                CurrentStatus = DiagnosticStatus.Failure
            };
        }

        protected DiagnosticResult Failure(string explanationFormat, params object[] args)
        {
            if (explanationFormat == null)
            {
                throw new ArgumentNullException("explanationFormat");
            }
            
            return Failure(string.Format(CultureInfo.CurrentCulture, explanationFormat, args));
        }

        protected DiagnosticResult FailureWithResolution(string explanation, string resolution)
        {
            // The explanation is checked first, so when both arguments are null the exception
            // names explanation.
            DiagnosticResult diagnosticResult = Failure(explanation);
            diagnosticResult.Resolution = resolution ?? throw new ArgumentNullException(nameof(resolution));
            return diagnosticResult;
        }

        /// <summary>
        /// Leaves Explanation null, unlike the other Success overloads.
        /// </summary>
        protected DiagnosticResult Success()
        {
            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Success
            };
        }

        protected DiagnosticResult Success(string explanation)
        {
            if (explanation == null)
            {
                throw new ArgumentNullException("explanation");
            }
            return new DiagnosticResult
            {
                Explanation = explanation,
                CurrentStatus = DiagnosticStatus.Success
            };
        }

        protected DiagnosticResult Success(string explanationFormat, params object[] args)
        {
            if (explanationFormat == null)
            {
                throw new ArgumentNullException("explanationFormat");
            }
            return Success(string.Format(CultureInfo.CurrentCulture, explanationFormat, args));
        }

        protected DiagnosticResult Warning(string explanation)
        {
            // The throw expression rejects null before the result is created, matching the
            // explicit checks in the other overloads.
            return new DiagnosticResult
            {
                Explanation = explanation ?? throw new ArgumentNullException("explanation"),
                CurrentStatus = DiagnosticStatus.Warning
            };
        }

        protected DiagnosticResult WarningWithResolution(string explanation, string resolution)
        {
            DiagnosticResult diagnosticResult = Warning(explanation);
            diagnosticResult.Resolution = resolution ?? throw new ArgumentNullException(nameof(resolution));
            return diagnosticResult;
        }

        protected DiagnosticResult Warning(string explanationFormat, params object[] args)
        {
            if (explanationFormat == null)
            {
                throw new ArgumentNullException("explanationFormat");
            }
            return Warning(string.Format(CultureInfo.CurrentCulture, explanationFormat, args));
        }

        protected DiagnosticResult Unknown(string explanation)
        {
            return new DiagnosticResult
            {
                Explanation = explanation ?? throw new ArgumentNullException("explanation"),
                CurrentStatus = DiagnosticStatus.Unknown
            };
        }

        protected DiagnosticResult Unknown(string explanationFormat, params object[] args)
        {
            // A null format throws before string.Format runs, and mismatched placeholders throw
            // FormatException from string.Format.
            return Unknown(string.Format(CultureInfo.CurrentCulture, explanationFormat ?? throw new ArgumentNullException(nameof(explanationFormat)), args));
        }
    }
}
