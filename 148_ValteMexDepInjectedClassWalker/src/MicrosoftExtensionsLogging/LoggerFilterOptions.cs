using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace ValteMex.DepInjectedClassWalker.MicrosoftExtensionsLogging
{
    /// <summary>
    /// See https://github.com/dotnet/extensions/blob/master/src/Logging/Logging/src/LoggerFilterOptions.cs for future implementation
    /// </summary>
    internal class LoggerFilterOptions
    {
        /// <summary>
        /// Gets the minimum level of messages that are created.
        /// </summary>
        public LogLevel MinLevel { get; set; }

        /// <summary>
        /// Gets a value indicating whether creation of scopes is enabled.
        /// </summary>
        public bool CaptureScopes { get; set; } = true;

        /// <summary>
        /// Gets the list of filter rules applied to loggers when creating them.
        /// </summary>
        /// <value>
        /// The list of filter rules.
        /// </value>
        public IList<LoggerFilterRule> Rules { get { return RulesInternal; } }

        /// <summary>
        /// Rules exposes this same list, so rules added through either property are shared.
        /// </summary>
        internal List<LoggerFilterRule> RulesInternal { get; } = new List<LoggerFilterRule>();
    }
}
