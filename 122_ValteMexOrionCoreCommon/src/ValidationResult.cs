/*
 * Carries a validity flag and a list of error messages, and is serialisable as a data contract
 * named ValidationResult. Most constructors turn a null message list into an empty one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common
{
    [DataContractAttribute(Name = "ValidationResult")]
    public class ValidationResult
    {
        [DataMember]
        public bool IsValid
        {
            get;
            set;
        }

        /// <summary>
        /// Stays null when the parameterless constructor is used; the other constructors always set
        /// it.
        /// </summary>
        [DataMember]
        public IEnumerable<string> ErrorMessages
        {
            get;
            set;
        }

        public ValidationResult()
        {
        }

        public ValidationResult(bool isValid)
        {
            IsValid = isValid;
            ErrorMessages = Enumerable.Empty<string>();
        }

        public ValidationResult(bool isValid, IEnumerable<string> errorMessages)
        {
            IsValid = isValid;
            // Null becomes an empty sequence, so callers can enumerate it without a check.
            ErrorMessages = errorMessages ?? Enumerable.Empty<string>();
        }

        public ValidationResult(bool isValid, string errorMessage)
        {
            IsValid = isValid;
            // A null errorMessage yields a one-element array holding null, not an empty sequence.
            ErrorMessages = new[] { errorMessage };
        }

        /// <summary>
        /// Returns a new instance each time, valid and with no error messages.
        /// </summary>
        public static ValidationResult CreateValid()
        {
            return new ValidationResult(true);
        }
    }
}
