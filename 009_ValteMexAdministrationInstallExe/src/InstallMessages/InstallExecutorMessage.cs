using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Administration.InstallExecutor.InstallMessages
{
    /// <summary>
    /// Information notification from Executor.
    /// </summary>
    public class InstallExecutorMessage
    {
        /// <summary>
        /// Message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Event type
        /// </summary>
        public InstallExecutorEventType EventType { get; set; }

        /// <summary>
        /// Executor Type
        /// </summary>
        public InstallExecutorType ExecutorType { get; set; }

        /// <summary>
        /// Additional Arguments specific of the message Type
        /// </summary>
        public Dictionary<string, object> Arguments { get; set; }
    }
}
