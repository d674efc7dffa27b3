using System;

namespace ValteMex.Net.WMI
{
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
