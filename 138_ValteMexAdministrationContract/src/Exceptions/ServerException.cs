/*
 * Exception tagged with the name of the server it concerns and, optionally, the type of a fault
 * exception. Only the three-argument message constructor sets FaultExceptionType.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.Exceptions
{
    [Serializable]
    public class ServerException : Exception
    {
        public string ServerName { get; set; }
        
        public Type FaultExceptionType { get; set; }

        /// <summary>
        /// Uses the base default message and sets only the server name.
        /// </summary>
        public ServerException(string serverName)
        {
            ServerName = serverName;
        }

        public ServerException(string serverName, string message)
            : base(message)
        {
            ServerName = serverName;
        }

        public ServerException(string serverName, string message, Type faultExceptionType)
            : base(message)
        {
            ServerName = serverName;
            FaultExceptionType = faultExceptionType;
        }


        /// <summary>
        /// Keeps the inner exception but leaves FaultExceptionType null.
        /// </summary>
        public ServerException(string serverName, string message, Exception innerException) : base(message, innerException)
        {
            ServerName = serverName;
        }


        protected ServerException(SerializationInfo info,StreamingContext context) : base(info, context)
        {
        }
    }
}
