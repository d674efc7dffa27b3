/*
 * Runtime assumption check: Assume.That throws AssumptionException with the given message when the
 * condition is false and does nothing otherwise. The exception type is internal and plain,
 * carrying only a message and an inner exception.
 */
namespace ValteMex.Data.Utility
{
    using System;
    using System.Runtime.Serialization;

    internal static class Assume
    {
        internal static void That(bool assumption, string message)
        {
            if (!assumption)
            {
                throw new AssumptionException(message);
            }
        }
    }

    [Serializable]
    internal class AssumptionException : Exception
    {
        public AssumptionException()
            : base()
        { }

        public AssumptionException(string message)
            : base(message)
        { }

        public AssumptionException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected AssumptionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
