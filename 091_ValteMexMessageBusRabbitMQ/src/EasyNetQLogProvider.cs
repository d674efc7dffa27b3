/*
 * Adapts EasyNetQ's logging interface to EasyNetQLogger: each logger is a delegate that forwards
 * messages tagged with its logger name, while nested and mapped contexts are accepted but have no
 * effect.
 */
using System;
using EasyNetQ.Logging;

namespace ValteMex.MessageBus.RabbitMQ
{
    internal class EasyNetQLogProvider : ILogProvider
    {
        public static EasyNetQLogProvider Instance = new EasyNetQLogProvider();

        public Logger GetLogger(string name)
        {
            return (logLevel, messageFunc, exception, formatParameters) =>
            {
                // A call without a message function only asks whether the level is enabled, so it
                // is answered without writing anything.
                if (messageFunc == null)
                {
                    return EasyNetQLogger.LogLevelEnabled(logLevel);
                }
                EasyNetQLogger.WriteMessage(name, logLevel, messageFunc, exception, formatParameters);
                return true;
            };
        }

        public IDisposable OpenNestedContext(string message)
        {
            return NullDisposable.Instance;
        }

        public IDisposable OpenMappedContext(string key, object value, bool destructure = false)
        {
            return NullDisposable.Instance;
        }

        private class NullDisposable : IDisposable
        {
            /// <summary>
            /// One shared instance serves every context, since disposing it does nothing.
            /// </summary>
            internal static readonly IDisposable Instance = new NullDisposable();

            public void Dispose()
            {
                // intentionally left blank
            }
        }
    }
}
