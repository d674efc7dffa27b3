/*
 * Writes a DataTable to the verbose log as comma-separated text. It starts with a line saying
 * whether all rows or only the first N were written, then a line of quoted column names, then one
 * line per row with null cells left empty.
 */
using System.Linq;
using System.Text;
using System.Data;
using ValteMex.Logging;

namespace ValteMex.Netflow.Utils
{
	public static class DataTableLogger
	{
		private static readonly Log log = new Log();

		public static void WriteDataTableToLog(DataTable dataTable)
		{
			WriteDataTableToLogWithLimit(dataTable, 100);
		}

		/// <summary>
		/// A limit of 0 means no limit, and a negative limit logs a notice and nothing else. With
		/// 250 rows and the default of 100, the first line reads Logged top 100 rows.
		/// </summary>
		public static void WriteDataTableToLogWithLimit(DataTable dataTable, int countOfRowsToLog)
		{
			if (dataTable == null)
			{
				log.VerboseFormat("Data table is null. Nothing to log.");
				return;
			}
			if (countOfRowsToLog < 0)
			{
				log.VerboseFormat("Count of rows to log is less than zero. Nothing to log.");
				return;
			}
			StringBuilder stringBuilder = new StringBuilder();
			int rowCount = dataTable.Rows.Count;
			if (countOfRowsToLog == 0 || rowCount <= countOfRowsToLog)
			{
				stringBuilder.Append("\nAll table logged\n");
			}
			else
			{
				stringBuilder.Append(string.Format("\nLogged top {0} rows\n", countOfRowsToLog));
			}
			int columnCount = dataTable.Columns.Count;
			int loggedRows = 0;
			stringBuilder.Append(string.Join(",", dataTable.Columns.Cast<DataColumn>().Select((DataColumn x) => string.Format("\"{0}\"", x.ColumnName))));
			stringBuilder.Append("\n");
			foreach (DataRow row in dataTable.Rows)
			{
				for (int i = 0; i < columnCount; i++)
				{
					if (!row.IsNull(i))
					{
						stringBuilder.Append(row[i].ToString());
					}
					if (i < columnCount - 1)
					{
						stringBuilder.Append(",");
					}
				}
				stringBuilder.Append("\n");
				// The counter only moves when a limit is set, and the loop stops right after the
				// row that reaches it.
				if (countOfRowsToLog != 0 && ++loggedRows == countOfRowsToLog)
				{
					break;
				}
			}
			log.Verbose(stringBuilder.ToString());
		}
	}
}
