using System;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
	/// <summary>
	/// The event type is passed as a plain integer, so the values in OrionEventType must match the
	/// event table codes.
	/// </summary>
	public interface IEventsDAL
	{
		/// <summary>
		/// Inserts event into event table in synchronous way.
		/// </summary>
		/// <param name="networkNode">
		///     relative node for event.
		/// </param>
		/// <param name="netObjectId">
		///     relative object id for event.
		/// </param>
		/// <param name="netObjectType">
		///     Object prefix, e.g. "N".
		/// </param>
		/// <param name="eventType">
		///     type of event.
		/// </param>
		/// <param name="message">
		///     event text message
		/// </param>
		void InsertEvent(Int32 networkNode, Int32 netObjectId, String netObjectType, Int32 eventType, String message);

		/// <summary>
		/// Inserts event into event table asynchronous way.
		/// </summary>
		/// <param name="networkNode">
		///     relative node for event.
		/// </param>
		/// <param name="netObjectId">
		///     relative object id for event.
		/// </param>
		/// <param name="netObjectType">
		///     Object prefix, e.g. "N".
		/// </param>
		/// <param name="eventType">
		///     type of event.
		/// </param>
		/// <param name="message">
		///     event text message
		/// </param>
		void InsertEventAsync(Int32 networkNode, Int32 netObjectId, String netObjectType, Int32 eventType, String message);
	}
}
