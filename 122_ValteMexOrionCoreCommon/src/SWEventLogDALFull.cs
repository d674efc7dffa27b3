using System.Diagnostics;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Writes every event, whatever its category, to the Windows event log through SWEventLogging.
	/// </summary>
	public class SWEventLogDALFull : ISWEventLogDAL
	{
		public virtual void WriteEvent(string message, EventLogEntryType eventType, SWEventLogCategory category)
		{
			SWEventLogging.WriteEntry(message, eventType);
		}

		public virtual void WriteEvent(string message, EventLogEntryType eventType, int eventID, SWEventLogCategory category)
		{
			SWEventLogging.WriteEntry(message, eventType, eventID);
		}
	}
}
