/*
 * Exception that carries the exit code the silent installer should end with, set by the
 * constructors that take one.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Administration.Utils;

namespace ValteMex.Administration.Installer.Silent.Exceptions
{
    [Serializable]
    public class SilentRunnerException : Exception
    {
        /// <summary>
        /// The parameterless and serialization constructors leave this at the enum's default value.
        /// </summary>
        public ExitCode ExitCode { get; }

        public SilentRunnerException()
        {
        }

        public SilentRunnerException(string message, Exception inner, ExitCode exitCode)
            : base(message, inner)
        {
            this.ExitCode = exitCode;
        }

        public SilentRunnerException(string message, ExitCode exitCode) 
            : base(message)
        {
            this.ExitCode = exitCode;
        }

        protected SilentRunnerException(
            SerializationInfo info,
            StreamingContext context) 
            : base(info, context)
        {
        }
    }
}
