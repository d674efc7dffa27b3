/*
 * Exception that can carry the object that failed validation; ToString appends that object as
 * JSON, so logs show the bad data.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace ValteMex.Administration.Contract.ObjectModel.Exceptions
{
    [Serializable]
    public class ValidationException : Exception
    {
        private const string DefaultMessage = "Given object is not valid.";

        public ValidationException(string message) : base(message)
        {
        }

        /// <summary>
        /// Uses the fixed default message.
        /// </summary>
        public ValidationException(object invalidObject)
            : this(DefaultMessage, invalidObject)
        {
        }

        public ValidationException(string message, object invalidObject)
            : base(message)
        {
            InvalidObject = invalidObject;
        }

        public ValidationException(string message, object invalidObject, Exception inner)
            : base(message, inner)
        {
            InvalidObject = invalidObject;
        }

        protected ValidationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public object InvalidObject { get; private set; }

        /// <summary>
        /// A null InvalidObject is written as the JSON text null, and an object with reference
        /// loops makes Json.NET throw here by default.
        /// </summary>
        public override string ToString()
        {
            return $"{base.ToString()}\nObject with wrong data: {JsonConvert.SerializeObject(InvalidObject)}";
        }
    }
}
