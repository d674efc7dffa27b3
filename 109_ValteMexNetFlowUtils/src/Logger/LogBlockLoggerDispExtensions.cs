namespace ValteMex.Netflow.Utils.Logger
{
    using System;
    using System.Runtime.CompilerServices;

    using ValteMex.Logging;

    /// <summary>
    /// Provides a way to use the alternative version of BlockLogger -  when in a using block, instead of beginning the logging right away.
    /// </summary>
    public class BlockLoggerDisp : BlockLogger, IDisposable
    {
        /// <summary>
        /// Creates a new instance of the <see cref="BlockLoggerDisp"/> class.
        /// </summary>
        /// <param name="log">
        /// The <see cref="Log"/> instance to use for logging.
        /// </param>
        /// <param name="severity">
        /// The <see cref="LogSeverity"/>.
        /// </param>
        /// <param name="blockName">
        /// The name of the block.
        /// </param>
        /// <param name="fillParams">
        /// A call back used to fill the parameters.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal BlockLoggerDisp(Log log, LogSeverity severity, string blockName, Action<BlockLoggerParams> fillParams)
            : base(log, severity, blockName, fillParams, 3)
        {
        }

        /// <summary>
        /// Ends the logging block when disposing.
        /// </summary>
        public void Dispose()
        {
            // Ends the block when a using statement exits, including when an exception leaves it.
            // The constructor is internal, so instances come only from the extension methods
            // below.
            this.End();
        }
    }

    /// <summary>
    /// Provides extensions for creating <see cref="BlockLoggerDisp"/>
    /// </summary>
    public static class LogBlockLoggerDispExtensions
    {
        /// <summary>
        /// Creates a <see cref="BlockLoggerDisp"/> version of a <see cref="BlockLogger"/> - allowing the logging to appear in a block.
        /// </summary>
        /// <remarks>
        /// The End() method will automatically be called with <see cref="IDisposable.Dispose"/> is called.
        /// </remarks>
        /// <param name="log">
        /// The <see cref="Log"/> instance to use for logging.
        /// </param>
        /// <returns>
        /// The <see cref="BlockLoggerDisp"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BlockLoggerDisp EnterBlockDisp(this Log log)
        {
            // DEBUG severity with no name and no parameters. A call with no arguments binds here
            // rather than to the overload with an optional callback.
            return new BlockLoggerDisp(log, LogSeverity.DEBUG, null, null);
        }

        /// <summary>
        /// Creates a <see cref="BlockLoggerDisp"/> version of a <see cref="BlockLogger"/> - allowing the logging to appear in a block.
        /// </summary>
        /// <remarks>
        /// The End() method will automatically be called with <see cref="IDisposable.Dispose"/> is called.
        /// </remarks>
        /// <param name="log">
        /// The <see cref="Log"/> instance to use for logging.
        /// </param>
        /// <param name="fillParams">
        /// The fill params.
        /// </param>
        /// <returns>
        /// The <see cref="BlockLoggerDisp"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BlockLoggerDisp EnterBlockDisp(this Log log, Action<BlockLoggerParams> fillParams = null)
        {
            // A bare null argument is ambiguous with the blockName overload, so cast it to the
            // intended type. Severity stays DEBUG.
            return new BlockLoggerDisp(log, LogSeverity.DEBUG, null, fillParams);
        }

        /// <summary>
        /// Creates a <see cref="BlockLoggerDisp"/> version of a <see cref="BlockLogger"/> - allowing the logging to appear in a block.
        /// </summary>
        /// <remarks>
        /// The End() method will automatically be called with <see cref="IDisposable.Dispose"/> is called.
        /// </remarks>
        /// <param name="log">
        /// The <see cref="Log"/> instance to use for logging.
        /// </param>
        /// <param name="logSeverity">
        /// The log severity.
        /// </param>
        /// <param name="fillParams">
        /// The fill params.
        /// </param>
        /// <returns>
        /// The <see cref="BlockLoggerDisp"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BlockLoggerDisp EnterBlockDisp(this Log log, LogSeverity logSeverity, Action<BlockLoggerParams> fillParams = null)
        {
            // Lets the caller choose the severity, leaving the block unnamed.
            return new BlockLoggerDisp(log, logSeverity, null, fillParams);
        }

        /// <summary>
        /// Creates a <see cref="BlockLoggerDisp"/> version of a <see cref="BlockLogger"/> - allowing the logging to appear in a block.
        /// </summary>
        /// <remarks>
        /// The End() method will automatically be called with <see cref="IDisposable.Dispose"/> is called.
        /// </remarks>
        /// <param name="log">
        /// The <see cref="Log"/> instance to use for logging.
        /// </param>
        /// <param name="blockName">
        /// The name of the block.
        /// </param>
        /// <param name="fillParams">
        /// The fill params.
        /// </param>
        /// <returns>
        /// The <see cref="BlockLoggerDisp"/>.
        /// </returns>
        public static BlockLoggerDisp EnterBlockDisp(this Log log, string blockName, Action<BlockLoggerParams> fillParams = null)
        {
            // The name is passed through as given. A null name behaves like the unnamed overloads.
            return new BlockLoggerDisp(log, LogSeverity.DEBUG, blockName, fillParams);
        }

        /// <summary>
        /// Creates a <see cref="BlockLoggerDisp"/> version of a <see cref="BlockLogger"/> - allowing the logging to appear in a block.
        /// </summary>
        /// <remarks>
        /// The End() method will automatically be called with <see cref="IDisposable.Dispose"/> is called.
        /// </remarks>
        /// <param name="log">
        /// The <see cref="Log"/> instance to use for logging.
        /// </param>
        /// <param name="logSeverity">
        /// The log severity.
        /// </param>
        /// <param name="blockName">
        /// The name of the block.
        /// </param>
        /// <param name="fillParams">
        /// The fill params.
        /// </param>
        /// <returns>
        /// The <see cref="BlockLoggerDisp"/>.
        /// </returns>
        public static BlockLoggerDisp EnterBlockDisp(this Log log, LogSeverity logSeverity, string blockName, Action<BlockLoggerParams> fillParams = null)
        {
            // The most general form; the other overloads fill in DEBUG or a null name.
            return new BlockLoggerDisp(log, logSeverity, blockName, fillParams);
        }
    }
}
