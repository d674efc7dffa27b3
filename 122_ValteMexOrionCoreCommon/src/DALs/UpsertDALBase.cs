/*
 * Base for bulk upserts, where a subclass supplies a temp table name, a script that prepares that
 * table, and a stored procedure name. Upsert runs the script, bulk-copies the reader's rows into
 * the table, then runs the procedure, in that order. All three steps share one connection, so
 * whatever the script creates on that session is visible to the copy and the procedure.
 */
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.DALs
{
	public abstract class UpsertDALBase
	{
		private static readonly Log log = new Log();

		private string TempTableName { get; set; }

		private string PrepareTempTable { get; set; }

		private string UpsertProcedure { get; set; }

		protected UpsertDALBase(string tempTableName, string prepareTempTable, string upsertProcedure)
		{
			TempTableName = tempTableName;
			PrepareTempTable = prepareTempTable;
			UpsertProcedure = upsertProcedure;
		}

		/// <summary>
		/// Takes ownership of the reader and disposes it after the copy. A null reader returns at
		/// once, without opening a connection.
		/// </summary>
		protected void Upsert(IDataReader reader)
		{
			if (reader == null)
			{
				return;
			}

			using (var cn = DatabaseFunctions.CreateConnection())
			{
				using (var cmd = SqlHelper.GetTextCommand(PrepareTempTable))
				{
					SqlHelper.ExecuteNonQuery(cmd, cn);
				}
				if (log.IsDebugEnabled)
				{
					log.DebugFormat("Temp table {0} created", TempTableName);
				}

				using (reader)
				{
					// The copy runs with a table lock on the target table.
					SqlHelper.ExecuteBulkCopy(TempTableName, reader, cn, null,
											  SqlBulkCopyOptions.TableLock);
				}
				if (log.IsDebugEnabled)
				{
					log.DebugFormat("Bulk insert of current values to {0} finished.", TempTableName);
				}
				{
					using (var cmd = SqlHelper.GetStoredProcCommand(UpsertProcedure))
					{
						SqlHelper.ExecuteNonQuery(cmd, cn);
					}

					if (log.IsDebugEnabled)
					{
						log.DebugFormat("Bulk INSERT/UPDATE finished");
					}
				}
			}
		}
	}
}
