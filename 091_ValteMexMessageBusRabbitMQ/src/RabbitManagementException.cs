using System;

namespace ValteMex.MessageBus.RabbitMQ
{
    /// <summary>
    /// A broker management step failed; the message names the command and its error output.
    /// </summary>
    public class RabbitManagementException : Exception
    {
        public RabbitManagementException(string message) : base(message)
        {
        }

        public RabbitManagementException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
