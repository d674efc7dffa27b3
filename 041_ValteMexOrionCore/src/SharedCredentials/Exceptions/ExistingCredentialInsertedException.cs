/*
 * Internal exception for inserting a credential that already has an ID, with the usual four
 * constructors. The parameterless message tells the caller to set the ID to null so that a new
 * credential is created from it.
 */
using System;
using System.Runtime.Serialization;

//// ReSharper disable once CheckNamespace
namespace ValteMex.Orion.Core.SharedCredentials.Exceptions
{
    internal class ExistingCredentialInsertedException : Exception, ISerializable
    {
        public ExistingCredentialInsertedException()
            : base("This credential has already been added to the database, set the credential ID to NULL if you want a new credential created from this one.")
        {

        }

        public ExistingCredentialInsertedException(string message)
            : base(message)
        {

        }

        /// <summary>
        /// Used when the exception is deserialized; it forwards SerializationInfo to the base class
        /// and adds no fields of its own.
        /// </summary>
        protected ExistingCredentialInsertedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public ExistingCredentialInsertedException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
