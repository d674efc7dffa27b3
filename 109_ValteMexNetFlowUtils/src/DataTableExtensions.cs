/*
 * Reports whether a DataTable is non-null and has at least one row.
 */
using System.Data;

namespace ValteMex.Netflow.Utils
{
	public static class DataTableExtensions
	{
		public static bool HasData(this DataTable table)
		{
			if (table != null && table.Rows != null)
			{
				return table.Rows.Count > 0;
			}
			return false;
		}
	}
}
