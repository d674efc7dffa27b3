/*
 * Defines a serializable exception base, which EntityNotFoundException derives from, with the four
 * standard constructors; the protected one lets serialization rebuild an instance.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Data.Query
{
    [Serializable]
    public class ParserException : Exception
    {
        public ParserException()
            : base()
        {
        }

        public ParserException(string message)
            : base(message)
        {
        }

        public ParserException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ParserException(
        SerializationInfo info,
        StreamingContext context)
            : base(info, context)
        {
        }
    }
}
