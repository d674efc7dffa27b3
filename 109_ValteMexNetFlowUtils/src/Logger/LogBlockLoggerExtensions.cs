namespace ValteMex.Netflow.Utils.Logger
{
    using System;
    using System.Runtime.CompilerServices;

    using ValteMex.Logging;

    /// <summary>
    /// Provides help methods for the BlockLogger class.
    /// </summary>
    public static class LogBlockLoggerExtensions
    {
        /// <summary>
        /// A shortcut version of <see cref="BlockLogger"/>. Unlike <see cref="LogBlockLoggerDispExtensions.EnterBlockDisp(ValteMex.Logging.Log)"/>, this version actually starts logging right away.
        /// </summary>
        /// <param name="log">
        /// The <see cref="Log"/> instance to use for logging.
        /// </param>
        /// <returns>
        /// A newly created <see cref="BlockLogger"/> instance.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BlockLogger EnterBlock(this Log log)
        {
            // NoInlining keeps this method as its own stack frame. The trailing 2 must match the
            // call depth to BlockLogger; BlockLoggerDisp, one constructor deeper, passes 3.
            // LogSeverity here is the enum in this namespace.
            return new BlockLogger(log, LogSeverity.DEBUG, null, null, 2);
        }

        /// <summary>
        /// A shortcut version of <see cref="BlockLogger"/>. Unlike <see cref="BlockLogger"/> dispose version, this one begins the logging.
        /// </summary>
        /// <param name="log">
        /// The <see cref="Log"/> instance to use for logging.
        /// </param>
        /// <param name="fillParams">
        /// The fill params.
        /// </param>
        /// <returns>
        /// A newly created <see cref="BlockLogger"/> instance.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BlockLogger EnterBlock(this Log log, Action<BlockLoggerParams> fillParams = null)
        {
            // A call with no arguments binds to the parameterless overload. A bare null argument
            // is ambiguous with the blockName overload, so cast it.
            return new BlockLogger(log, LogSeverity.DEBUG, null, fillParams, 2);
        }

        /// <summary>
        /// A shortcut version of <see cref="BlockLogger"/>. Unlike <see cref="BlockLogger"/> dispose version, this one begins the logging.
        /// </summary>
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
        /// A newly created <see cref="BlockLogger"/> instance.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BlockLogger EnterBlock(this Log log, LogSeverity logSeverity, Action<BlockLoggerParams> fillParams = null)
        {
            // Same as the DEBUG overloads but at the given severity, with no block name.
            return new BlockLogger(log, logSeverity, null, fillParams, 2);
        }

        /// <summary>
        /// A shortcut version of <see cref="BlockLogger"/>. Unlike <see cref="BlockLogger"/> dispose version, this one begins the logging.
        /// </summary>
        /// <param name="log">
        /// The <see cref="Log"/> instance to use for logging.
        /// </param>
        /// <param name="blockName">
        /// The block name.
        /// </param>
        /// <param name="fillParams">
        /// The fill params.
        /// </param>
        /// <returns>
        /// A newly created <see cref="BlockLogger"/> instance.
        /// </returns>
        public static BlockLogger EnterBlock(this Log log, string blockName, Action<BlockLoggerParams> fillParams = null)
        {
            // The block name is passed through unchanged. Null is allowed and matches the unnamed
            // overloads.
            return new BlockLogger(log, LogSeverity.DEBUG, blockName, fillParams, 2);
        }

        /// <summary>
        /// A shortcut version of <see cref="BlockLogger"/>. Unlike <see cref="BlockLogger"/> dispose version, this one begins the logging.
        /// </summary>
        /// <param name="log">
        /// The <see cref="Log"/> instance to use for logging.
        /// </param>
        /// <param name="logSeverity">
        /// The log severity.
        /// </param>
        /// <param name="blockName">
        /// The block name.
        /// </param>
        /// <param name="fillParams">
        /// The fill params.
        /// </param>
        /// <returns>
        /// The <see cref="BlockLogger"/>.
        /// </returns>
        public static BlockLogger EnterBlock(this Log log, LogSeverity logSeverity, string blockName, Action<BlockLoggerParams> fillParams = null)
        {
            // The most general form; every other overload here fills in DEBUG or a null name.
            return new BlockLogger(log, logSeverity, blockName, fillParams, 2);
        }
    }
}
