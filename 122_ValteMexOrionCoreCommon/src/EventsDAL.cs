using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.DALs;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Writes rows of the Orion event log (dbo.Events). Without an engine ID the event is recorded
	/// for the engine of this machine.
	/// </summary>
	public static class EventsDAL
	{
		private const string InsertSql = @"INSERT INTO dbo.Events (EventTime, NetworkNode, NetObjectID, NetObjectValue, NetObjectType, EventType, Message, Acknowledged, EngineID)
VALUES (GETDATE(), @NetworkNode, @NetObjectID, @NetObjectValue, @NetObjectType, @EventType, @Message, 0, @EngineID)";

		public static void InsertEvent(int networkNode, int netObjectId, string netObjectType, int eventType, string message)
		{
			InsertEvent(networkNode, netObjectId, null, netObjectType, eventType, message, EngineDAL.GetMyEngineId());
		}

		public static void InsertEvent(int networkNode, int netObjectId, string netObjectType, int eventType, string message, int engineId)
		{
			InsertEvent(networkNode, netObjectId, null, netObjectType, eventType, message, engineId);
		}

		/// <summary>
		/// For an object named by a value (for example a URI) rather than by a numeric ID.
		/// </summary>
		public static void InsertEvent(int networkNode, string netObjectValue, string netObjectType, int eventType, string message)
		{
			InsertEvent(networkNode, 0, netObjectValue, netObjectType, eventType, message, EngineDAL.GetMyEngineId());
		}

		private static void InsertEvent(int networkNode, int netObjectId, string netObjectValue, string netObjectType, int eventType, string message, int engineId)
		{
			using (SqlCommand cmd = SqlHelper.GetTextCommand(InsertSql))
			{
				cmd.Parameters.Add("@NetworkNode", SqlDbType.Int).Value = networkNode;
				cmd.Parameters.Add("@NetObjectID", SqlDbType.Int).Value = netObjectId;
				cmd.Parameters.Add("@NetObjectValue", SqlDbType.NVarChar).Value = (object)netObjectValue ?? DBNull.Value;
				cmd.Parameters.Add("@NetObjectType", SqlDbType.NVarChar).Value = netObjectType ?? string.Empty;
				cmd.Parameters.Add("@EventType", SqlDbType.Int).Value = eventType;
				cmd.Parameters.Add("@Message", SqlDbType.NVarChar).Value = message ?? string.Empty;
				cmd.Parameters.Add("@EngineID", SqlDbType.Int).Value = engineId;
				SqlHelper.ExecuteNonQuery(cmd);
			}
		}
	}
}
