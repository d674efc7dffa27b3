using System;

namespace ValteMex.Net.WMI
{
    /// <summary>
    /// Base of the errors a WMI request ends with.
    /// </summary>
    public abstract class WmiExceptionBase : Exception
    {
        protected WmiExceptionBase(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A WMI request to a computer failed (connection, access or query).
    /// </summary>
    public class WmiException : WmiExceptionBase
    {
        public WmiException(string targetComputer, Exception innerException)
            : base(string.Format("WMI request to {0} failed: {1}", targetComputer, innerException.Message), innerException)
        {
        }
    }
}
