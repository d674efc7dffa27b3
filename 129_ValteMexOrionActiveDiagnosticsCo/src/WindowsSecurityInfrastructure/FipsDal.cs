/*
 * Reads the FIPS mode flag of the engine this code runs on from the Engines table. A missing row,
 * a NULL column or any failure while reading yields false, and failures are only logged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Data.SQL;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Common.WindowsSecurityInfrastructure
{
	public class FipsDal
	{
		private readonly Log log = new Log();

		public bool IsFipsEnabledForCurrentEngine()
		{
			const string query = @"Select FIPSModeEnabled from Engines WITH(NOLOCK) where EngineID = @CurrentEngineID";

			try
			{
				var currentEngineId = EngineDAL.GetMyEngineId();

				using (SqlCommand cmd = SqlHelper.GetTextCommand(query))
				{
					cmd.Parameters.Add("@CurrentEngineID", SqlDbType.NVarChar).Value = currentEngineId;
					using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
					if (reader.Read())
					{
						// A NULL FIPSModeEnabled column counts as disabled.
						return reader["FIPSModeEnabled"] != DBNull.Value ? Convert.ToBoolean(reader["FIPSModeEnabled"]) : false;
					}
				}
			}
			catch (Exception ex)
			{
				log.ErrorFormat("Error while trying to get value for FIPSModeEnabled from Engines table. {0}", ex.Message);
			}
			// Reached when no row matches the engine ID or the query threw.
			return false;
		}
	}
}
