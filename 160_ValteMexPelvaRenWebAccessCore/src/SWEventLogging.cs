/*
 * Writes messages to the Windows event log, to an error log file that is appended on the caller's
 * thread, and to a debug log file that a background thread fills from a queue. The event log
 * handle is opened lazily: every WriteEntry overload goes through EventLogReady, which calls
 * OpenEventLog until it succeeds and creates the event source under the custom log if it is
 * missing. Log file names given without a backslash are resolved against mErrorLogPath or the
 * executing assembly's folder. All state is static and shared by every caller, and the debug queue
 * is the only object that is locked.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Microsoft.VisualBasic.CompilerServices;

internal sealed class SWEventLogging
{
    /// <summary>
    /// Log that a newly created event source is registered under; an existing source keeps whatever
    /// log it already belongs to.
    /// </summary>
    readonly private static string SW_EVENT_LOG_NAME = "ValteMex.Net";

    readonly private static string SW_DEFAULT_SOURCE = "SWService";
    readonly private static string SW_DEFAULT_ERROR_LOG_FILE_NAME = "ErrorLog.log";
    readonly private static string SW_DEFAULT_DEBUG_LOG_FILE_NAME = "DebugLog.log";

    /// <summary>
    /// Becomes true the first time OpenEventLog succeeds and is never set back to false.
    /// </summary>
    private static bool mReady;
    /// <summary>
    /// Stays null until OpenEventLog succeeds, and EventLogReady uses that null to decide whether
    /// to try opening again.
    /// </summary>
    private static EventLog mSWEventLog;
    private static string mEventSource = SW_DEFAULT_SOURCE;
    /// <summary>
    /// Holds the full exception text from the most recent failed OpenEventLog; a later success does
    /// not clear it.
    /// </summary>
    private static string mLastError;
    private static string mErrorLogFileName = SW_DEFAULT_ERROR_LOG_FILE_NAME;
    private static string mDebugLogFileName = SW_DEFAULT_DEBUG_LOG_FILE_NAME;
    /// <summary>
    /// Messages waiting for the debug writer thread; the queue also serves as the lock for both
    /// enqueueing and dequeueing.
    /// </summary>
    private static Queue<string> mOutputDebugQueue = new Queue<string>();

    private static Thread mDebugWriterThread;
    /// <summary>
    /// Auto-reset, so one Set releases one WaitOne; a Set made while the writer is busy stays
    /// pending and lets its next wait return at once.
    /// </summary>
    private static AutoResetEvent mWriteSignal = new AutoResetEvent(false);
    /// <summary>
    /// Directory for relative log file names; while it is null, AppDotPath falls back to the
    /// assembly folder.
    /// </summary>
    private static string mErrorLogPath = null;

    SWEventLogging()
    {

    }

    /// <summary>
    /// Used by both file name setters, so a relative name picks up whichever directory is current
    /// at the moment it is set.
    /// </summary>
    private static string AppDotPath()
    {
        if (mErrorLogPath != null)
        {
            return mErrorLogPath;
        }
        else
        {
            var CodeBase = Assembly.GetExecutingAssembly().Location;
            return Path.GetDirectoryName(CodeBase);
        }
    }
    /// <summary>
    /// Sets/gets the full path and filename to the error log file
    /// Set to Nothing to disable File logging
    /// </summary>
    internal static string ErrorLogFileName
    {
        get
        {
            return mErrorLogFileName;
        }
        set
        {
            // A null or empty value is ignored and the current name is kept.
            if (value != null && value.Length > 0)
            {
                // Example: "Errors" becomes AppDotPath() + "\Errors" and, since that contains no
                // dot, ends as "...\Errors.log". The dot test checks the whole combined path, not
                // only the file name.
                if (value.Contains(@"\"))
                {
                    mErrorLogFileName = value;
                }
                else
                {
                    mErrorLogFileName = AppDotPath() + @"\" + value;
                }
                if (!mErrorLogFileName.Contains("."))
                {
                    mErrorLogFileName = mErrorLogFileName + ".log";
                }
            }
        }
    }
    /// <summary>
    /// Sets/gets the full path and filename to the debug log file
    /// Set to Nothing to disable File logging
    /// </summary>
    internal static string DebugLogFileName
    {
        get
        {
            return mDebugLogFileName;
        }
        set
        {
            if (value != null && value.Length > 0)
            {
                // Same resolution rules as ErrorLogFileName: a name with a backslash is taken as
                // given, otherwise it is joined to AppDotPath, and ".log" is added when the result
                // has no dot.
                if (value.Contains(@"\"))
                {
                    mDebugLogFileName = value;
                }
                else
                {
                    mDebugLogFileName = AppDotPath() + @"\" + value;
                }

                if (!mDebugLogFileName.Contains("."))
                {
                    mDebugLogFileName = mDebugLogFileName + ".log";
                }
            }
        }
    }
    /// <summary>
    /// Returns straight away and leaves the disk work to the writer thread; any exception here is
    /// swallowed, so the caller is never told that a message was lost.
    /// </summary>
    internal static void WriteToDebugLog(string EventMessage)
    {
        try
        {
            lock (mOutputDebugQueue)
            {
                mOutputDebugQueue.Enqueue(EventMessage);

                // The writer thread ends after a 10 second wait with no signal, so a dead or
                // missing thread is restarted here. Doing this inside the lock keeps two callers
                // from both starting one.
                if (mDebugWriterThread == null || !mDebugWriterThread.IsAlive)
                {
                    mDebugWriterThread = new Thread(WriteQueueToDebugFileLog);
                    mDebugWriterThread.Name = "DebugWriter";
                    mDebugWriterThread.IsBackground = true;
                    mDebugWriterThread.Start();
                }
                else
                {
                    mWriteSignal.Set();
                }

            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Each pass opens the file for append, drains the queue, and closes the file, then waits up to
    /// 10000 ms for a signal. A timeout makes WaitOne return false and the thread ends. Any
    /// exception also ends the thread, after one warning event.
    /// </summary>
    private static void WriteQueueToDebugFileLog()
    {
        try
        {
            do
            {
                // If the name is empty, nothing is written and the messages stay in the queue.
                if (mDebugLogFileName != null && mDebugLogFileName.Length > 0)
                {
                    using (var sw = new StreamWriter(mDebugLogFileName, true))
                    { // Automatically calls dispose on all real usages

                        // Count is read outside the lock, but only this thread dequeues, so a
                        // nonzero count cannot empty out before the locked Dequeue runs.
                        while (mOutputDebugQueue.Count > 0)
                        {
                            string msg;
                            lock (mOutputDebugQueue)
                            {
                                msg = mOutputDebugQueue.Dequeue();
                            }
                            sw.WriteLine(msg);
                        }

                        sw.Flush();
                        sw.Close();
                    }
                }
            }
            while (mWriteSignal.WaitOne(10000, true));

        }
        catch (Exception ex)
        {
            // Reports with event ID 3007, the same ID that WriteEventToFileLog uses for its file
            // errors.
            WriteEntry("There was an Error writing to debug log file " + mDebugLogFileName + "\r\nError Detail -" + ex.Message, EventLogEntryType.Warning, 3007);
        }
    }

    /// <summary>
    /// Get/sets the source for the event log
    /// Default is SWService
    /// </summary>  
    internal static string EventSource
    {
        get
        {
            return mEventSource;
        }
        set
        {
            // A null value throws a NullReferenceException here instead of being ignored.
            if (value.Length > 0)
            {
                // The log is reopened only when the source really changes; OpenEventLog then
                // replaces mSWEventLog with a handle bound to the new source.
                if (mEventSource == null || !mEventSource.Equals(value))
                {
                    mEventSource = value;
                    OpenEventLog();
                }
            }
        }
    }

    /// <summary>
    /// This is a typically used helper function to write to the event log AND the file log
    /// </summary>
    /// <param name="EventMessage"></param>
    internal static bool WriteEntryAndLogToFile(string EventMessage)
    {
        // The non-short-circuit & makes both writes run even when the first fails; the result is
        // true only if both succeed.
        return WriteEntry(EventMessage) & WriteEventToFileLog(EventMessage);
    }

    /// <summary>
    /// This is a helper function to write to the event log AND the file log
    /// </summary>
    /// <param name="EventMessage"></param>
    /// <param name="LogEntryType"></param>
    internal static bool WriteEntryAndLogToFile(string EventMessage, EventLogEntryType LogEntryType)
    {
        return WriteEntry(EventMessage, LogEntryType) & WriteEventToFileLog(EventMessage);
    }
    /// <summary>
    /// Writes an information type event message to the event log
    /// </summary>
    /// <param name="EventMessage"></param>
    /// <returns>False if there was a FATAL error</returns>
    internal static bool WriteEntry(string EventMessage)
    {
        // Traces the message with an invariant-culture timestamp and then writes an Information
        // entry; the result is false if the log cannot be opened or the write throws.
        bool functionReturnValue = false;
        if (EventLogReady())
        {
            try
            {
                Trace.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture) + " " + EventMessage);
                mSWEventLog.WriteEntry(EventMessage, EventLogEntryType.Information);
                functionReturnValue = true;
            }
            catch (Exception)
            {
            }
        }
        return functionReturnValue;
    }

    /// <summary>
    /// Same as the single-argument overload, with the entry type supplied by the caller.
    /// </summary>
    internal static bool WriteEntry(string EventMessage, EventLogEntryType LogEntryType)
    {
        bool functionReturnValue = false;

        if (EventLogReady())
        {
            try
            {
                Trace.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture) + " " + EventMessage);
                mSWEventLog.WriteEntry(EventMessage, LogEntryType);
                functionReturnValue = true;
            }
            catch (Exception)
            {
            }
        }
        return functionReturnValue;
    }

    /// <summary>
    /// Adds a caller-supplied event ID, which WriteEntry's own error reports set to 3007.
    /// </summary>
    internal static bool WriteEntry(string EventMessage, EventLogEntryType LogEntryType, int EventID)
    {
        bool functionReturnValue = false;

        if (EventLogReady())
        {
            try
            {
                Trace.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture) + " " + EventMessage);
                mSWEventLog.WriteEntry(EventMessage, LogEntryType, EventID);
                functionReturnValue = true;
            }
            catch (Exception)
            {
            }
        }
        return functionReturnValue;
    }

    /// <summary>
    /// Also passes a category number through to the event log entry.
    /// </summary>
    internal static bool WriteEntry(string EventMessage, EventLogEntryType LogEntryType, int EventID, short Category)
    {
        bool functionReturnValue = false;

        if (EventLogReady())
        {
            try
            {
                Trace.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture) + " " + EventMessage);
                mSWEventLog.WriteEntry(EventMessage, LogEntryType, EventID, Category);
                functionReturnValue = true;
            }
            catch (Exception)
            {
            }
        }
        return functionReturnValue;
    }
    /// <summary>
    /// Also attaches raw binary data to the event log entry.
    /// </summary>
    internal static bool WriteEntry(string EventMessage, EventLogEntryType LogEntryType, int EventID, short Category, byte[] RawData)
    {
        bool functionReturnValue = false;

        if (EventLogReady())
        {
            try
            {
                Trace.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture) + " " + EventMessage);
                mSWEventLog.WriteEntry(EventMessage, LogEntryType, EventID, Category, RawData);
                functionReturnValue = true;
            }
            catch (Exception)
            {
            }
        }
        return functionReturnValue;
    }
    /// <summary>
    /// While the log is not open, every write calls OpenEventLog again, so each failed write
    /// repeats the source lookup.
    /// </summary>
    private static bool EventLogReady()
    {
        bool functionReturnValue = false;
        if (mSWEventLog != null)
        {
            functionReturnValue = true;
        }
        else
        {
            functionReturnValue = OpenEventLog();
        }
        return functionReturnValue;
    }

    /// <summary>
    /// Writes one ASCII line in the form "&lt;current-culture timestamp&gt; - &lt;message&gt;"
    /// followed by CR LF; characters outside ASCII are written as '?'.
    /// </summary>
    internal static bool WriteEventToFileLog(string EventMessage)
    {
        bool functionReturnValue = false;

        if (mErrorLogFileName != null && mErrorLogFileName.Length > 0)
        {
            FileStream fsFileStream = null;

            // The file uses the current culture for its timestamp, while the Trace output below
            // uses the invariant culture.
            string strLogMessage = (DateTime.Now.ToString(CultureInfo.CurrentCulture) + " - ");
            // The FileStream is created inside the try, so a failure to open the file (bad path,
            // access denied) is caught and reported here. FileShare.ReadWrite lets
            // other readers and writers open the log at the same time.
            try
            {
                fsFileStream = new FileStream(mErrorLogFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                if (fsFileStream.CanWrite)
                {
                    {
                        fsFileStream.Write(Encoding.ASCII.GetBytes(strLogMessage), 0, Encoding.ASCII.GetByteCount(strLogMessage));
                        fsFileStream.Write(Encoding.ASCII.GetBytes(EventMessage), 0, Encoding.ASCII.GetByteCount(EventMessage));
                        fsFileStream.WriteByte(13);
                        fsFileStream.WriteByte(10);
                    }
                }
                Trace.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture) + " " + EventMessage);
                functionReturnValue = true;
            }
            catch (Exception ex)
            {
                // A failure becomes a warning in the event log, and the result stays false.
                WriteEntry("There was an Error writing to log file " + mErrorLogFileName + "\r\nError Detail -" + ex.Message, EventLogEntryType.Warning, 3007);
            }
            finally
            {
                if (fsFileStream != null)
                {
                    try
                    {
                        fsFileStream.Close();
                    }
                    catch
                    { // WE IGNORE ERRORS HERE, Since we can't ASSUME it will be open or closable
                    }
                }
            }
        }

        return functionReturnValue;
    }

    /// <summary>
    /// Forwards the message to the Trace listeners without a timestamp; the return value is always
    /// false.
    /// </summary>
    internal static bool WriteEventToDebugListeners(string EventMessage)
    {
        Trace.WriteLine(EventMessage);
        bool functionReturnValue = default;

        return functionReturnValue;
    }
    /// <summary>
    /// SourceExists and CreateEventSource can throw when the process lacks the needed rights. On
    /// any failure the text is kept in mLastError, false is returned, and mSWEventLog is left as it
    /// was.
    /// </summary>
    private static bool OpenEventLog()
    {
        bool functionReturnValue = false;
        {
            if (mEventSource != null && mEventSource.Length > 0)
            {
                try
                {
                    if (!EventLog.SourceExists(mEventSource))
                    {
                        EventLog.CreateEventSource(mEventSource, SW_EVENT_LOG_NAME);
                    }

                    // Only the Source is set, so entries go to whatever log that source is
                    // registered with.
                    mSWEventLog = new EventLog();
                    mSWEventLog.Source = mEventSource;
                    mReady = true;
                    functionReturnValue = true;
                }
                catch (Exception ex)
                {
                    mLastError = ex.ToString();
                }
            }
        }
        return functionReturnValue;
    }
    /// <summary>
    /// Instance properties, but they read the shared static fields, so every instance sees the same
    /// values.
    /// </summary>
    internal string LastError
    {
        get
        {
            return mLastError;
        }
    }
    internal bool Ready
    {
        get
        {
            return mReady;
        }
    }

    //Change the name of the Event Source and the Error Log
    internal static void SetEventSourceName(string EventSourceName)
    {
        // Sets the source first, which reopens the event log, and then the error file. Example:
        // "Alpha" sets the source to "Alpha" and the file to AppDotPath() + "\Alpha.log".
        EventSource = EventSourceName;
        ErrorLogFileName = EventSourceName + ".log";
    }

    /// <summary>
    /// The path is stored before SetEventSourceName so the new log file name resolves against it.
    /// Since the field is static, the path also applies to later relative names set through any
    /// caller.
    /// </summary>
    internal SWEventLogging(string EventSourceName, string ErrorLogPath)
    {
        mErrorLogPath = ErrorLogPath;
        SetEventSourceName(EventSourceName);
    }

}
