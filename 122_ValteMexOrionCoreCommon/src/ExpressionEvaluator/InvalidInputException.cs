/*
 * Exception that carries the full list of parse and validation errors collected by
 * ExprEvaluationEngine, so callers can report every problem at once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common.ExpressionEvaluator
{
    [Serializable]
    public class InvalidInputException : Exception
    {
        private readonly List<ExprEvalErrorDescription> _errors;

        /// <summary>
        /// False when the exception was built from a message constructor, because Errors is then
        /// null.
        /// </summary>
        public bool HasError
        {
            get { return Errors != null && Errors.Count > 0; }
        }

        public List<ExprEvalErrorDescription> Errors
        {
            get { return _errors; }
        }

        public InvalidInputException(IEnumerable<ExprEvalErrorDescription> errorList)
            : base(Resources.LIBCODE_ZT0_8)
        {
            // Copies the sequence, so later changes to the caller's list do not alter this
            // exception.
            _errors = new List<ExprEvalErrorDescription>(errorList);
        }

        public InvalidInputException(string message)
            : base(message)
        {
        }

        public InvalidInputException(string message, Exception inner)
            : base(message, inner)
        {
        }

        // This constructor is needed for serialization.
        protected InvalidInputException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

}
