/*
 * A serializable exception type for entity client errors, derived from ApplicationException.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Data.EntityClient
{   
    [Serializable]
    public class EntityException : ApplicationException
    {
        public EntityException()
        { }

        public EntityException(string message)
            : base(message)
        { }

        /// <summary>
        /// The message goes through string.Format, so its placeholders must match args or a
        /// FormatException is thrown.
        /// </summary>
        public EntityException(string message, params object[] args)
            : base(string.Format(message, args))
        { }

        public EntityException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected EntityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
