/*
 * Exception for a repair action that could not complete, with the usual empty, message and
 * message-plus-inner-exception constructors and no extra data.
 */
using System;

namespace ValteMex.Licensing.Gen4.Analysis
{
    [Serializable]
    internal class RepairActionFailedException : ApplicationException
    {
        public RepairActionFailedException()
        {
        }

        public RepairActionFailedException(string message)
            : base(message)
        {
        }

        public RepairActionFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
