/*
 * Gives the bulk-update column map for PCU rows. Each column name is paired with the CLR type its
 * value carries and the SQL type it is sent as, plus a length for strings.
 */
using System.Collections.Generic;
using System.Data;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
	internal static partial class Metadata
	{
		public static class Pcus
		{
			/// <summary>
			/// All five string columns are NVarChar with length 255, and RequestInventory is a bool
			/// sent as Bit. ManufactureDateTime goes out as SQL datetime, which starts at
			/// 1753-01-01, so default(DateTime), year 1, lies outside its range.
			/// </summary>
			public static readonly IDictionary<string, BulkUpdateTypeConversion> PcuTypeMap = new Dictionary<string, BulkUpdateTypeConversion>
			{
				["NodeID"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["PcuID"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["Name"] = new BulkUpdateTypeConversion(typeof(string), SqlDbType.NVarChar, 255),
				["Model"] = new BulkUpdateTypeConversion(typeof(string), SqlDbType.NVarChar, 255),
				["SerialNumber"] = new BulkUpdateTypeConversion(typeof(string), SqlDbType.NVarChar, 255),
				["BasicBatteryStatus"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["Status"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["FirmwareVersion"] = new BulkUpdateTypeConversion(typeof(string), SqlDbType.NVarChar, 255),
				["ManufactureDateTime"] = new BulkUpdateTypeConversion(typeof(System.DateTime), SqlDbType.DateTime),
				["RequestInventory"] = new BulkUpdateTypeConversion(typeof(bool), SqlDbType.Bit),
				["PollState"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["AgentId"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["AgentOsType"] = new BulkUpdateTypeConversion(typeof(string), SqlDbType.NVarChar, 255),
				["OutputStatus"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["LastFailCause"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["ReplaceIndicator"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int)
			};
		}
	}
}
