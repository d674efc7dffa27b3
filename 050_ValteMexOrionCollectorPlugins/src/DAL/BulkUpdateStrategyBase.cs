/*
 * Shared base for the bulk update strategies. It holds the required config and builds the table
 * that returns keys that were not updated.
 */
using ValteMex.Common.Extensions;
using System;
using System.Data;
using System.Linq;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
    internal abstract class BulkUpdateStrategyBase<TKey> : IBulkUpdateStrategy<TKey>
    {
        protected BulkUpdateConfig Config { get; }

        public BulkUpdateStrategyBase(BulkUpdateConfig bulkUpdateConfig)
        {
            Config = bulkUpdateConfig ?? throw new ArgumentNullException(nameof(bulkUpdateConfig));
        }

        public abstract void UpdateTable(BulkUpdatePayload<TKey> updatePayload);
        public abstract void UpdateTable(BulkUpdatePayload<TKey> updatePayload, out DataTable notUpdatedKeys);

        /// <summary>
        /// Builds an empty table with one column per key column, each typed from the config's type
        /// map, and makes those columns its primary key. Because of that key, adding the same key
        /// twice to the table raises a constraint error.
        /// </summary>
        protected DataTable CreateTableWithKeys()
        {
            DataTable table = new DataTable();
            var primaryKeys = new System.Collections.Generic.List<DataColumn>();

            Config.KeyColumnNames.Iterate(c =>
            {
                var pk = new DataColumn(c, Config.TypeMap[c].NetType);

                primaryKeys.Add(pk);
                table.Columns.Add(pk);
            });

            table.PrimaryKey = primaryKeys.ToArray();
            return table;
        }
    }
}
