using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Orion.Collector.Plugins.Settings;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
    /// <summary>
    /// Performance optimized <see cref="BulkUpdateDAL{TKey}"/>.
    /// Chooses appropriate IBulkUpdateStrategy implementation depending
    /// on <see cref="BulkUpdatePayload.Data"/> size. Using specific strategy.
    /// Reuses same connection for multiple SQL update commands.
    /// </summary>
    /// <typeparam name="TKey">Type of key column in <see cref="BulkUpdatePayload.Data"/></typeparam>
    public class BulkUpdateDAL<TKey>
    {
        /// <summary>
        /// Prepared strategies array.
        /// </summary>
        private readonly IBulkUpdateStrategy<TKey>[] _strategies = new IBulkUpdateStrategy<TKey>[2];

        /// <summary>
        /// Represents final selection of strategy type.
        /// Default value of StrategyType enum is Automatic.
        /// </summary>
        internal BulkUpdateStrategyType StrategyType { get; set; } = BulkUpdateStrategyType.Automatic;

        /// <summary>
        /// Constructor checks, reacts, and arranges parameters.
        /// Prepares both update strategies.
        /// </summary>
        public BulkUpdateDAL(string targetTableName, string[] keyColumnNames, IDictionary<string, BulkUpdateTypeConversion> typeMap, IBulkUpdateSqlOverrides sqlUpdateOverrides = null)
        {
            if (string.IsNullOrEmpty(targetTableName)) throw new ArgumentNullException(nameof(targetTableName));
            if (keyColumnNames == null) throw new ArgumentNullException(nameof(keyColumnNames));
            // Empty key column names are rejected because they cannot form a WHERE condition.
            if (keyColumnNames.Any(c => string.IsNullOrEmpty(c))) throw new ArgumentException(nameof(keyColumnNames));
            if (typeMap == null) throw new ArgumentNullException(nameof(typeMap));

            // Every key column needs a type mapping so both strategies can convert key values.
            foreach (var keyName in keyColumnNames)
            {
                if (!typeMap.TryGetValue(keyName, out _))
                {
                    throw new KeyNotFoundException("Type map does not contain type for key column " + keyName);
                }
            }
            
            var config = new BulkUpdateConfig(targetTableName, keyColumnNames, typeMap, sqlUpdateOverrides);

            // A settings flag can pin the row strategy for every payload, overriding automatic
            // choice.
            if (CollectorPluginsSettings.Instance.BulkUpdateForceRowUpdateStrategy)
            {
                StrategyType = BulkUpdateStrategyType.RowUpdateStrategy;
            }

            // Slots are indexed by enum value, so RowUpdateStrategy and TempTableUpdateStrategy
            // must map to 0 and 1.
            _strategies[(int)BulkUpdateStrategyType.RowUpdateStrategy] = new BulkUpdateRowUpdatesStrategy<TKey>(config);
            _strategies[(int)BulkUpdateStrategyType.TempTableUpdateStrategy] = new BulkUpdateTempTableStrategy<TKey>(config);
        }

        /// <summary>
        /// Performs SQL update on a target table and a column
        /// in <see cref="BulkUpdatePayload.Data"/>.
        /// Uses already prepared strategy within <see cref="BulkUpdateDAL{TKey}"/>
        /// (the most efficient one to the payload).
        /// </summary>
        /// <param name="updatePayload">data for SQL update as mapping from key to value</param>
        public void UpdateTable(BulkUpdatePayload<TKey> updatePayload)
        {
            ChooseStrategy(updatePayload).UpdateTable(updatePayload);
        }

        /// <summary>
        /// Performs SQL update on a target table and a column
        /// in <see cref="BulkUpdatePayload.Data"/>.
        /// Uses already prepared strategy within <see cref="BulkUpdateDAL{TKey}"/>
        /// (the most efficient one to the payload).
        /// </summary>
        /// <param name="updatePayload">data for SQL update as mapping from key to value</param>
        /// <param name="notUpdatedKeys">updatePayload keys which were not updated in SQL; it is not happening in regular situations</param>
        public void UpdateTable(BulkUpdatePayload<TKey> updatePayload, out DataTable notUpdatedKeys)
        {
            ChooseStrategy(updatePayload).UpdateTable(updatePayload, out notUpdatedKeys);
        }

        /// <summary>
        /// Simple strategy choice between BulkUpdateRowUpdatesStrategy
        /// and BulkUpdateTempTableStrategy.
        /// </summary>
        /// <param name="bulkUpdatePayload"></param>
        /// <returns>both strategies support IBulkUpdateStrategy interface</returns>
        internal IBulkUpdateStrategy<TKey> ChooseStrategy(BulkUpdatePayload<TKey> bulkUpdatePayload)
        {
            if (bulkUpdatePayload == null)
            {
                throw new ArgumentNullException(nameof(bulkUpdatePayload));
            }

            // A forced strategy wins over the null check and row count below.
            if (StrategyType != BulkUpdateStrategyType.Automatic)
            { // return user specified strategy
                return _strategies[(int)StrategyType];
            }

            // Null values force row updates because the table strategy cannot take them.
            if (bulkUpdatePayload.HasNullValues)
            { // table update cannot be used
                return _strategies[(int)BulkUpdateStrategyType.RowUpdateStrategy];
            }

            // Payloads of 2 or more rows go through a temp table and merge; 0 or 1 row uses row
            // updates.
            const int ThresholdCountForTableUpdateStrategy = 1;

            return bulkUpdatePayload.Data.Count > ThresholdCountForTableUpdateStrategy
                ? _strategies[(int)BulkUpdateStrategyType.TempTableUpdateStrategy]
                : _strategies[(int)BulkUpdateStrategyType.RowUpdateStrategy];
        }
    }
}
