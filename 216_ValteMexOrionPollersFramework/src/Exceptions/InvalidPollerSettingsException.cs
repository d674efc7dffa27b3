using System;

namespace ValteMex.Orion.Pollers.Framework.Exceptions
{
    /// <summary>
    /// A poller got settings or credentials of another type than the one it works with.
    /// </summary>
    [Serializable]
    public class InvalidPollerSettingsException : ArgumentException
    {
        public InvalidPollerSettingsException(string message, string paramName) : base(message, paramName)
        {
        }
    }
}
