/*
 * Signals a failed connection to the main poller, with the usual Exception constructors: none, a
 * message, a message with the causing exception, and the serialization constructor; Message comes
 * from Exception itself.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.ObjectModel.Exceptions
{
    [Serializable]
    public class MainPollerConnectionFailedException : Exception
    {
        public MainPollerConnectionFailedException()
        {
        }

        public MainPollerConnectionFailedException(string message) : base(message)
        {
        }

        public MainPollerConnectionFailedException(string message, Exception inner) : base(message, inner)
        {
        }

        protected MainPollerConnectionFailedException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
