/*
 * Represents a span during which a network entity held a status. It is built either from a data
 * reader row or by copying another record with a new time range and status.
 */
using System;
using System.Data;

namespace ValteMex.Orion.Core.Common.Models
{
	public class NetObjectDowntime
	{
		public const string KeyName = "NetObjectDowntimeDetail";

		public string EntityID { get; set; }

		public int NodeID { get; set; }

		public string EntityType { get; set; }

		public DateTime DateTimeFrom { get; set; }

		public DateTime? DateTimeUntil { get; set; }

		public int StatusID { get; set; }

		public static NetObjectDowntime FromReader(IDataReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			// Reads columns by position: 0 entity id, 1 entity type, 2 status as a byte, 3 start
			// time; NodeID and the end time stay unset.
			return new NetObjectDowntime
			{
				EntityID = reader.GetString(0),
				EntityType = reader.GetString(1),
				StatusID = reader.GetByte(2),
				DateTimeFrom = reader.GetDateTime(3)
			};
		}

		/// <summary>
		/// Copies the identity fields and replaces the time range and status, so the result always
		/// has an end time.
		/// </summary>
		public static NetObjectDowntime FromNetObjectDowntime(NetObjectDowntime source, DateTime dateTimeFrom, DateTime dateTimeUntil, int statusID)
		{
			return new NetObjectDowntime
			{
				EntityID = source.EntityID,
				EntityType = source.EntityType,
				NodeID = source.NodeID,
				DateTimeFrom = dateTimeFrom,
				DateTimeUntil = dateTimeUntil,
				StatusID = statusID
			};
		}
	}
}
