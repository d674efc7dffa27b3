using System;
using log4net;

namespace ValteMex.Logging.Ext.EventID
{
    /// <summary>
    /// log4net's ILog with the finer Verbose and Trace levels and overloads that carry a numeric
    /// event id alongside the message.
    /// </summary>
    public interface IEventIDLog : ILog
    {
        bool IsVerboseEnabled { get; }
        bool IsTraceEnabled { get; }

        void Verbose(int eventId, object message);
        void Verbose(int eventId, object message, Exception exception);
        void Trace(int eventId, object message);
        void Trace(int eventId, object message, Exception exception);
        void Debug(int eventId, object message);
        void Debug(int eventId, object message, Exception exception);
        void Info(int eventId, object message);
        void Info(int eventId, object message, Exception exception);
        void Warn(int eventId, object message);
        void Warn(int eventId, object message, Exception exception);
        void Error(int eventId, object message);
        void Error(int eventId, object message, Exception exception);
        void Fatal(int eventId, object message);
        void Fatal(int eventId, object message, Exception exception);
    }
}
