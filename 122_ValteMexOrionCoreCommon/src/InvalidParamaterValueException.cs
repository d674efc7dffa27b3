using System;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// A parameter given to a data-access call has a value the call cannot use.
    /// </summary>
    public class InvalidParamaterValueException : Exception
    {
        public InvalidParamaterValueException(string message) : base(message)
        {
        }
    }
}
