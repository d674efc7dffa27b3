namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Writes every Orion event to the event log, whatever its category, as a system event (no
	/// node or object).
	/// </summary>
	public class OrionEventsDALFull : IOrionEventsDAL
	{
		public virtual void WriteEvent(string message, int eventTypeID, OrionEventCategory category)
		{
			EventsDAL.InsertEvent(0, 0, string.Empty, eventTypeID, message);
		}
	}
}
