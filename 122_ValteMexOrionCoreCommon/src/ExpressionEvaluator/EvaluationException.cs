/*
 * Exception type for failures while building an evaluation expression, for example wrong argument
 * counts found by ExpressionHelper.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common.ExpressionEvaluator
{
    [Serializable]
    public class EvaluationException : Exception
    {
        /// <summary>
        /// With no arguments, the message is a resource-defined default text, the same text that
        /// ExpressionHelper puts in front of its argument-count messages.
        /// </summary>
        public EvaluationException() :
            base(Resources.LIBCODE_ZT0_5)
        {
            
        }

        public EvaluationException(string message) : 
            base(message)
        {
            
        }

        public EvaluationException(string message, Exception inner) : 
            base(message, inner)
        {
            
        }

        protected EvaluationException(SerializationInfo info, StreamingContext context) : 
            base(info, context)
        {
            
        }
    }
}
