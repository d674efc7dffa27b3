using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ValteMex.ApiProxyFactory
{
    /// <summary>
    /// The exception that is thrown when a transient error is detected during execution of proxy method.
    /// </summary>
    [Serializable]
    public class TransientApiProxyException : ApiProxyException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransientApiProxyException"/> class
        /// </summary>
        public TransientApiProxyException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransientApiProxyException"/> class with a specified error message
        /// </summary>
        /// <param name="message">The message that describes the error.</param> 
        public TransientApiProxyException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransientApiProxyException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception. 
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception. </param>
        public TransientApiProxyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransientApiProxyException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected TransientApiProxyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
