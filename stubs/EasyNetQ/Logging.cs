// Stands in for the logging hook of EasyNetQ 3-6 (EasyNetQ.Logging: ILogProvider, Logger, LogLevel),
// which the only EasyNetQ that NuGet serves (8.x) no longer has. Only the types its callers use.
using System;

namespace EasyNetQ.Logging
{
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }

    /// <summary>
    /// Writes one message at a level; a null messageFunc asks only whether the level is enabled.
    /// </summary>
    public delegate bool Logger(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);

    public interface ILogProvider
    {
        Logger GetLogger(string name);
        IDisposable OpenNestedContext(string message);
        IDisposable OpenMappedContext(string key, object value, bool destructure = false);
    }
}
