using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Logging;

namespace ValteMex.Data.Diagnostics
{
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "It looks like this doesn't get used, but can't break backwards compatibility.")]
    public static class EventLogging
    {
        #region Private constants

        static readonly Log mLog = new Log();
        private const string SW_EVENT_LOG_NAME = "ValteMex.Net";
        private const string DEFAULT_EVENT_SOURCE = "SWService";

        #endregion

        #region Private fields

        private static EventLog mSWEventLog;
        private static string mEventSource = DEFAULT_EVENT_SOURCE;

        #endregion

        #region Public properties

        /// <summary>
        /// Initial EventSource name for EventLogging. By default sets to "SWService".
        /// </summary>
        public static string EventSource
        {
            get
            {
                return mEventSource;
            }
            // Null throws NullReferenceException and empty is ignored. Changing the source opens a
            // new EventLog object and keeps the old one without disposing it.
            set
            {
                if (value.Length > 0)
                {
                    if (mEventSource == null || !mEventSource.Equals(value))
                    {
                        mEventSource = value;
                        OpenEventLog();
                    }
                }
            }
        }

        /// <summary>
        /// Initial/Constant name for ValteMex EventLog. Must be "ValteMex.Net" !
        /// </summary>
        private static string EventLogName
        {
            get
            {
                return SW_EVENT_LOG_NAME;
            }
        }

        #endregion

        #region WriteEntry methods

        /// <summary>
        /// Writes a message to the current event log.
        /// Overloaded to write messages with different exception flags.
        /// </summary>
        /// <param name="eventMessage">The message added to application event log</param>
        public static void WriteEntry(string eventMessage)
        {
            if (EventLogReady())
            {
                Log(eventMessage, EventLogEntryType.Information);

                mSWEventLog.WriteEntry(eventMessage);
            }
        }
        public static void WriteEntry(string eventMessage, EventLogEntryType logEntryType)
        {
            if (EventLogReady())
            {
                Log(eventMessage, logEntryType);

                mSWEventLog.WriteEntry(eventMessage, logEntryType);
            }
        }

        private static void Log(string eventMessage, EventLogEntryType logEntryType)
        {
            if (logEntryType == EventLogEntryType.Error)
            {
                mLog.Error(eventMessage);
                return;
            }

            if (logEntryType == EventLogEntryType.Information)
            {
                mLog.Info(eventMessage);
                return;
            }

            if (logEntryType == EventLogEntryType.Warning)
            {
                mLog.Warn(eventMessage);
                return;
            }

            mLog.Debug(eventMessage);
        }

        public static void WriteEntry(string eventMessage, EventLogEntryType logEntryType, int eventId)
        {
            if (EventLogReady())
            {
                Log(eventMessage, logEntryType);

                mSWEventLog.WriteEntry(eventMessage, logEntryType, eventId);
            }
        }

        public static void WriteEntry(string eventMessage, EventLogEntryType logEntryType, int eventId, short category)
        {
            if (EventLogReady())
            {
                Log(eventMessage, logEntryType);

                mSWEventLog.WriteEntry(eventMessage, logEntryType, eventId, category);
            }
        }

        public static void WriteEntry(string eventMessage, EventLogEntryType logEntryType, int eventId, short category, byte[] rawData)
        {
            if (EventLogReady())
            {
                Log(eventMessage, logEntryType);

                mSWEventLog.WriteEntry(eventMessage, logEntryType, eventId, category, rawData);
            }
        }

        #endregion

        #region OpenEventLog method

        /// <summary>
        /// Opens the log lazily on first write. If the source is empty, all WriteEntry calls do
        /// nothing, including the logger call.
        /// </summary>
        private static bool EventLogReady()
        {
            if (mSWEventLog != null)
                return true;
            else return OpenEventLog();
        }

        /// <summary>
        /// Write Event debugging in debug mode.  Should be treated as a safe event write call.
        /// </summary>
        /// <param name="eventMessage">Message</param>
        public static void WriteEventToDebugListeners(string eventMessage)
        {
            mLog.Debug(eventMessage);
        }
        /// <summary>
        /// SourceExists and CreateEventSource need registry rights. When creation fails and the
        /// source still does not exist, the default source is used instead.
        /// </summary>
        private static bool OpenEventLog()
        {
            if (mEventSource != null && mEventSource.Length > 0)
            {
                try
                {
                    //EventLog.SourceExists(mEventSource) should check whether EventSource object exists, but it fails with 'Requested registry access is not allowed' exception, so we wrap it with try-catch block
                    if (EventLog.SourceExists(mEventSource) == false)
                        EventLog.CreateEventSource(mEventSource, EventLogName); //EventLog.SourceExists(mEventSource) should check whether EventSource object exists, but it fails with 'Requested registry access is not allowed' exception, so we wrap it with try-catch block
                }
                catch(Exception ex)
                {
                    // This second SourceExists call can fail with the same registry access error,
                    // so it is wrapped as well and the current source is kept.
                    try
                    {
                        if (EventLog.SourceExists(mEventSource) == false)
                        {
                            mLog.Error("Failed to create EventSource " + mEventSource + ". It would be used default EventSource " + DEFAULT_EVENT_SOURCE, ex);
                            mEventSource = DEFAULT_EVENT_SOURCE;
                        }
                    }
                    catch (Exception checkEx)
                    {
                        mLog.Error("Failed to check EventSource " + mEventSource + ".", checkEx);
                    }
                }

                // The log is opened even when no source is confirmed to exist; a write may then
                // fail on the EventLog call itself.
                mSWEventLog = new EventLog { Source = mEventSource };

                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Set EventSource name for EventLogging.
        /// </summary>
        /// <param name="eventSourceName"></param>
        public static void SetEventSourceName(string eventSourceName)
        {
            EventSource = eventSourceName;
        }
    }
}
