/*
 * Declares the bulk-update contracts: a choice of strategy, a per-column SQL override hook that
 * Metadata.Nodes implements for LastBoot, and a table-update interface keyed by TKey.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.SqlServer.Server;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
    public enum BulkUpdateStrategyType
    {
        /// <summary>
        /// Set to -1 so the two named strategies keep the implicit values 0 and 1.
        /// </summary>
        Automatic = -1,
        RowUpdateStrategy,
        TempTableUpdateStrategy
    }

    public interface IBulkUpdateSqlOverrides {
        bool TryGetColumnOverride(string columnName, Func<string, string> updatingDataSource, Func<string, string> originalDatabaseValue, out string overrideSql);
    }

    internal interface IBulkUpdateStrategy<TKey>
    {
        void UpdateTable(BulkUpdatePayload<TKey> updatePayload);
        void UpdateTable(BulkUpdatePayload<TKey> updatePayload, out DataTable notUpdatedKeys);
    }
}
