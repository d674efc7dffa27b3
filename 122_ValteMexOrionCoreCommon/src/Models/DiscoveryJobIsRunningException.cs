/*
 * Exception that carries only a message. Because Obsolete is marked with true, any use of the type
 * fails to compile.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
    [Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
    public class DiscoveryJobIsRunningException : Exception
    {
        public DiscoveryJobIsRunningException(string message) : base(message)
        {
        }
    }
}
