using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
    /// <summary>
    /// Configuration of target data type kind
    /// </summary>
    internal class BulkUpdateConfig
    {
        /// <summary>
        /// Name of the target table to update
        /// </summary>
        public string TargetTableName { get; }

        /// <summary>
        /// Names of target table columns to use in the WHERE conditions 
        /// for selecting a row in the target table to be updated with 
        /// values from the processed table
        /// </summary>
        public IReadOnlyList<string> KeyColumnNames { get; }

        /// <summary>
        /// Provides target data types for keys and all other columns
        /// </summary>
        public IReadOnlyDictionary<string, BulkUpdateTypeConversion> TypeMap { get; }

        /// <summary>
        /// Never null: a missing override set is replaced by one that overrides no column.
        /// </summary>
        public IBulkUpdateSqlOverrides SqlUpdateOverrides { get; }

        /// <summary>
        /// The constructor does not validate its arguments; BulkUpdateDAL checks them beforehand.
        /// </summary>
        public BulkUpdateConfig(string targetTableName, IList<string> keyColumnNames, IDictionary<string, BulkUpdateTypeConversion> typeMap, IBulkUpdateSqlOverrides sqlUpdateOverrides)
        {
            TargetTableName = targetTableName;
            // Inputs are copied so later changes by the caller cannot alter the configuration.
            KeyColumnNames = new List<string>(keyColumnNames);
            TypeMap = new ReadOnlyDictionary<string, BulkUpdateTypeConversion>(typeMap.ToDictionary(p => p.Key, p => p.Value));
            SqlUpdateOverrides = sqlUpdateOverrides ?? NoUpdates;
        }

        private static readonly EmptyOverrides NoUpdates = new EmptyOverrides();

        /// <summary>
        /// Null-object override: it reports no override for every column and sets the output to
        /// null.
        /// </summary>
        private class EmptyOverrides : IBulkUpdateSqlOverrides
        {
            public bool TryGetColumnOverride(string columnName, Func<string, string> updatingDataSource, Func<string, string> originalDatabaseValue, out string overrideSql)
            {
                overrideSql = null;
                return false;
            }
        }
    }
}
