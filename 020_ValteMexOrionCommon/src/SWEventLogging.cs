using System;
using System.Diagnostics;

namespace ValteMex.Orion.Common
{
	/// <summary>
	/// Writes entries to the "ValteMex.Net" event log under the "SWService" source; where the event
	/// log cannot be written the entry goes to the file log instead.
	/// </summary>
	public static class SWEventLogging
	{
		private const string EventLogName = "ValteMex.Net";
		private const string EventSource = "SWService";
		private static readonly ValteMex.Logging.Log Log = new ValteMex.Logging.Log();

		public static bool WriteEntry(string eventMessage, EventLogEntryType logEntryType, int eventId = 0)
		{
			try
			{
				if (!EventLog.SourceExists(EventSource))
					EventLog.CreateEventSource(EventSource, EventLogName);
				EventLog.WriteEntry(EventSource, eventMessage, logEntryType, eventId);
				return true;
			}
			catch (Exception ex)
			{
				Log.Error(string.Format("Event log not written ({0}): {1}", ex.Message, eventMessage));
				return false;
			}
		}
	}
}
