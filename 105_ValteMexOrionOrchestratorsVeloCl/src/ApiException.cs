using System;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api
{
    /// <summary>
    /// Thrown when the API query/action execution could not succeed for whatever reason.
    /// </summary>
    public class ApiException : InvalidOperationException
    {
        /// <summary>
        /// Gets ApiException ErrorCode
        /// </summary>
        public int ErrorCode { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ApiException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="errorCode">The error code.</param>
        public ApiException(string message, int errorCode)
            : base(message)
        {
            // Only this constructor sets the code; instances built from the message alone keep
            // ErrorCode at zero, so callers cannot tell a missing code from a real zero.
            ErrorCode = errorCode;
        }
    }
}
