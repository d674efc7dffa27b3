/*
 * Defines a serializable exception with the four standard constructors and no state of its own;
 * the protected constructor lets serialization rebuild an instance.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Data.Query
{
    [Serializable]
    public class QueryExecutionException : Exception
    {
        public QueryExecutionException()
            : base()
        {
        }

        public QueryExecutionException(string message)
            : base(message)
        {
        }

        public QueryExecutionException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected QueryExecutionException(
        SerializationInfo info,
        StreamingContext context)
            : base(info, context)
        {
        }
    }
}
