using System;
using Microsoft.Extensions.Logging;

namespace ValteMex.DepInjectedClassWalker.MicrosoftExtensionsLogging
{
    /// <summary>
    /// See https://github.com/dotnet/extensions/blob/master/src/Logging/Logging/src/LoggerFilterRule.cs for future implementation
    /// </summary>
    internal class LoggerFilterRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoggerFilterRule"/> class.
        /// </summary>
        /// <param name="providerName">Name of the type of <seealso cref="ILoggerProvider"/>.</param>
        /// <param name="categoryName">Name of the category.</param>
        /// <param name="logLevel">The log level.</param>
        /// <param name="filter">The filter.</param>
        public LoggerFilterRule(string providerName, string categoryName, LogLevel? logLevel, Func<string, string, LogLevel, bool> filter)
        {
            // Any of these may be null. A null value means the rule does not restrict on that
            // aspect.
            ProviderName = providerName;
            CategoryName = categoryName;
            LogLevel = logLevel;
            Filter = filter;
        }

        /// <summary>
        /// Gets the name of the type of <seealso cref="ILoggerProvider"/>.
        /// </summary>
        public string ProviderName { get; }

        /// <summary>
        /// Gets the namespace of the category.
        /// It can be null if filter doesn't relate to a category.
        /// </summary>
        public string CategoryName { get; }

        /// <summary>
        /// Gets the level of message.
        /// It can be null if filter doesn't relate to a message level.
        /// </summary>
        public LogLevel? LogLevel { get; }

        /// <summary>
        /// Gets the filter for messages.
        /// It can be null if filter doesn't relate to a message content.
        /// </summary>
        public Func<string, string, LogLevel, bool> Filter { get; }

        /// <inheritdoc />
        public override string ToString()
        {
            // A null level or filter appears as empty quotes. A filter prints as its delegate type
            // name, not its logic.
            return $"{nameof(ProviderName)}: '{ProviderName}', {nameof(CategoryName)}: '{CategoryName}', {nameof(LogLevel)}: '{LogLevel}', {nameof(Filter)}: '{Filter}'";
        }
    }
}
