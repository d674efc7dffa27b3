using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace ValteMex.DepInjectedClassWalker.MicrosoftExtensionsLogging
{
    /// <summary>
    /// Sets the minimum log level on LoggerFilterOptions when the options are built.
    /// </summary>
    internal class DefaultLoggerLevelConfigureOptions : ConfigureOptions<LoggerFilterOptions>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultLoggerLevelConfigureOptions"/> class.
        /// </summary>
        /// <param name="level">The level.</param>
        public DefaultLoggerLevelConfigureOptions(LogLevel level) : base(options => options.MinLevel = level) { }
    }
}
