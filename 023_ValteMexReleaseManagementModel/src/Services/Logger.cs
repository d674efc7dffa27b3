/*
 * Provides two ILoggerFactory implementations: one that routes messages to
 * System.Diagnostics.Trace and one that writes them to the console. Each factory returns a new
 * adapter for every call.
 */
using System;

namespace ValteMex.ReleaseManagement.Model.Services
{
    public class TraceLoggerFactory : ILoggerFactory
    {
        /// <summary>
        /// The type argument T is ignored, so every caller gets the same kind of adapter.
        /// </summary>
        public ILoggerAdapter GetLogger<T>() => new TraceLoggerAdapter();
    }

    public class TraceLoggerAdapter : ILoggerAdapter
    {
        /// <summary>
        /// Debug output is dropped here, while the other levels go to Trace; every method is
        /// virtual, so a subclass can override any level.
        /// </summary>
        public virtual void Debug(string message) { }

        public virtual void Info(string message) => System.Diagnostics.Trace.TraceInformation(message);

        public virtual void Warn(string message) => System.Diagnostics.Trace.TraceWarning(message);

        public virtual void Error(string message) => System.Diagnostics.Trace.TraceError(message);
    }

    public class ConsoleLoggerFactory : ILoggerFactory
    {
        public ILoggerAdapter GetLogger<T>() => new ConsoleLoggerAdapter();
    }

    internal class ConsoleLoggerAdapter : ILoggerAdapter
    {
        public void Debug(string message) => Console.Out.WriteLine("dbug: {0}", message);

        public void Info(string message) => Console.Out.WriteLine("info: {0}", message);

        public void Warn(string message) => Console.Out.WriteLine("warn: {0}", message);

        /// <summary>
        /// Only errors go to standard error; debug, info and warnings are written to standard
        /// output.
        /// </summary>
        public void Error(string message) => Console.Error.WriteLine("fail: {0}", message);
    }
}
