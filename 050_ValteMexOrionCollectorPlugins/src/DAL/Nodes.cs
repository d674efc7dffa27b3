/*
 * Holds the bulk-update metadata for node statistics. A map gives the CLR type and SQL type for
 * each column. A column override replaces the plain assignment for LastBoot with a CASE
 * expression. The override reads LastBootTolerance each time it builds SQL. A new boot time
 * therefore replaces the stored one only when it moves further than that many seconds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
	internal static partial class Metadata
	{
		public static class Nodes
		{
			/// <summary>
			/// Set once when the class is initialized, from the calling assembly's configuration
			/// key LastBootTolerance, with 60 passed as the default and the number taken as
			/// seconds. The field is not readonly, so a later assignment changes any SQL built
			/// after it.
			/// </summary>
			internal static TimeSpan LastBootTolerance = TimeSpan.FromSeconds(ConfigurationHelper.GetCallingAssemblyConfiguration().GetInt(nameof(LastBootTolerance), 60));

            /// <summary>
            /// Keys are compared case-sensitively by the default string comparer. Some SQL types
            /// are narrower than the CLR type: the response times, CPUCount and CPULoad are ints
            /// sent as SmallInt, which holds -32768 to 32767.
            /// </summary>
            public static readonly IDictionary<string, BulkUpdateTypeConversion> NodesStatisticsTypeMap = new Dictionary<string, BulkUpdateTypeConversion>
			{
				["NodeID"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["LastBoot"] = new BulkUpdateTypeConversion(typeof(DateTime), SqlDbType.SmallDateTime),
				["SystemUpTime"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["LastSystemUpTimePollUtc"] = new BulkUpdateTypeConversion(typeof(DateTime), SqlDbType.DateTime),
				["ResponseTime"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.SmallInt),
				["PercentLoss"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["AvgResponseTime"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.SmallInt),
				["MinResponseTime"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.SmallInt),
				["MaxResponseTime"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.SmallInt),
				["NextPoll"] = new BulkUpdateTypeConversion(typeof(DateTime), SqlDbType.DateTime),
				["LastSync"] = new BulkUpdateTypeConversion(typeof(DateTime), SqlDbType.DateTime),
				["NextRediscovery"] = new BulkUpdateTypeConversion(typeof(DateTime), SqlDbType.DateTime),
				["CPUCount"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.SmallInt),
				["CPULoad"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.SmallInt),
				["MemoryUsed"] =new BulkUpdateTypeConversion( typeof(float), SqlDbType.Real),
				["PercentMemoryUsed"] =new BulkUpdateTypeConversion( typeof(int), SqlDbType.Int),
				["BufferNoMemThisHour"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["BufferNoMemToday"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["BufferSmMissThisHour"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["BufferSmMissToday"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["BufferMdMissThisHour"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["BufferMdMissToday"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["BufferBgMissThisHour"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["BufferBgMissToday"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["BufferLgMissThisHour"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["BufferLgMissToday"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["BufferHgMissThisHour"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["BufferHgMissToday"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["LoadAverage1"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["LoadAverage5"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["LoadAverage15"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["CustomPollerLastStatisticsPoll"] = new BulkUpdateTypeConversion(typeof(DateTime), SqlDbType.DateTime),
				["CustomPollerLastStatisticsPollSuccess"] = new BulkUpdateTypeConversion(typeof(DateTime), SqlDbType.DateTime)
			};

            public static readonly IBulkUpdateSqlOverrides SqlUpdateOverrides = new NodeOverrides();
            private class NodeOverrides : IBulkUpdateSqlOverrides
            {
                public bool TryGetColumnOverride(string columnName, Func<string, string> updatingDataSource, Func<string, string> originalDatabaseValue, out string overrideSql)
                {
                    // Ordinal, case-sensitive match, so even lastboot returns false with a null
                    // overrideSql and the callbacks are not called. A null columnName throws
                    // NullReferenceException here.
                    if (!columnName.Equals("LastBoot"))
                    {
                        overrideSql = null;
                        return false;
                    }

					// The callbacks turn the column name into SQL text for the incoming value and
					// for the stored value. That text is spliced into the statement as is.
					var updatingValue = updatingDataSource(columnName);
					var originalDbValue = originalDatabaseValue(columnName);
                    // Order of the WHEN clauses matters. The 1900-01-01 marker is checked before
                    // the distance test; otherwise it would be written as a real date instead of
                    // clearing the column to NULL. DATEDIFF_BIG avoids the int overflow that
                    // DATEDIFF hits for spans of seconds over about 68 years, such as back to
                    // 1980. Example with tolerance 60 and stored 10:00:00: an incoming 10:00:45
                    // keeps 10:00:00, and 10:02:00 (120 seconds apart) is written. A NULL stored
                    // value is compared against 1980.
                    overrideSql =
					    $@"{originalDbValue} = 
	CASE 
		WHEN {updatingValue} IS NULL THEN {originalDbValue}
		WHEN {updatingValue} = CAST('1900-01-01' AS smalldatetime) THEN NULL
		WHEN ABS(DATEDIFF_BIG(SECOND, ISNULL({originalDbValue}, '1980'), {updatingValue})) > {(int)LastBootTolerance.TotalSeconds} THEN {updatingValue}
        ELSE {originalDbValue}
	END";
                    return true;
                }
            }
		}
	}
}
