/*
 * Looks up this machine's engine ID in the Engines table by matching ServerName to the machine
 * name and caches it for the process; it also reads the server name of the engine whose ServerType
 * is Primary.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Swis.PubSub;

internal class EngineHelper : IEngineHelper
{
	/// <summary>
	/// Static, so the cache is shared by every instance, and once it is set the database is not
	/// queried again for the life of the process.
	/// </summary>
	private static int? _currentEngineId;

	public int GetCurrentEngineId()
	{
		int? currentEngineId = _currentEngineId;
		if (currentEngineId.HasValue)
		{
			return currentEngineId.GetValueOrDefault();
		}
		using (SqlCommand textCommand = SqlHelper.GetTextCommand("\r\nSELECT EngineID FROM Engines WITH(NOLOCK) WHERE ServerName = @ServerName"))
		{
			textCommand.Parameters.Add("@ServerName", SqlDbType.NVarChar).Value = Environment.MachineName;
			using (IDataReader dataReader = SqlHelper.ExecuteReader(textCommand))
			{
				// When no row matches, 0 is cached and returned like a real ID instead of an
				// exception being thrown.
				_currentEngineId = ((!dataReader.Read()) ? new int?(0) : new int?(DatabaseFunctions.GetInt32(dataReader, "EngineID")));
			}
			return _currentEngineId.Value;
		}
	}

	public string GetPrimaryEngineName()
	{
		using SqlCommand textCommand = SqlHelper.GetTextCommand("\r\nSELECT ServerName FROM Engines WITH(NOLOCK) WHERE Engines.ServerType = 'Primary'");
		object value = SqlHelper.ExecuteScalar(textCommand);
		// Returns null both when there is no Primary row and when its ServerName is NULL.
		return (value == null || DBNull.Value.Equals(value)) ? null : value.ToString();
	}
}
