using System;
using System.Collections.Generic;

using ValteMex.Logging;
using ValteMex.Netflow.FastBit.Contract;

namespace ValteMex.Netflow.FastBit.Client
{
    public class FastBitDatabase : FastBitConnectionClient
    {
        public FastBitDatabase(IFastBitConnection connection)
            : base(connection)
        {
        }

        public Boolean TestConnection()
        {
            return serverService.TestConnection();
        }

        public void PerformMaintenance()
        {
            serverService.PerformMaintenance();
        }

        public Dictionary<String, Dictionary<String, Type>> GetDatabaseSchema()
        {
            var retVal = new Dictionary<String, Dictionary<String, Type>>();

            foreach (var table in serverService.GetDatabaseSchema())
            {
                var tableColumns = new Dictionary<string, Type>();
                foreach (var column in table.Value)
                {
                    tableColumns.Add(column.Key, Type.GetType(column.Value));
                }

                retVal.Add(table.Key, tableColumns);
            }

            return retVal;
        }

        public void SetRetentionForTimeNodePartitionedTable(String tableName, TimeSpan retentionPeriod)
        {
            log.DebugFormat("SetRetentionForTimeNodePartitionedTable. tableName: {0}, retentionPeriod: {1}", tableName, retentionPeriod);
            serverService.SetRetentionForTimeNodePartitionedTable(tableName, retentionPeriod);
        }

        public void SetRetentionForVersionPartitionedTable(String tableName, Int32 versions)
        {
            log.DebugFormat("SetRetentionForVersionPartitionedTable. tableName: {0}, versions: {1}", tableName, versions);
            serverService.SetRetentionForVersionPartitionedTable(tableName, versions);
        }

        /// <summary>
        /// Performs backup of query data to default backup folder.
        /// </summary>
        /// <returns>Backup transaction identification number providing 0 if failed.</returns>
        public int PerformBackup()
        {
            logBackupRestore.Info("Backup all to default folder.");

            const int DefaultRetention = 365000;
            var result = this.PerformBackup(DefaultRetention);

            logBackupRestore.Info("Backup all to default folder finished.");

            return result;
        }

        /// <summary>
        /// Performs backup of query data to the backup folder set on server.
        /// </summary>
        /// <param name="retention">For how many days should data be backed up.</param>
        /// <returns>Backup transaction identification number providing 0 if failed.</returns>
        public int PerformBackup(int retention)
        {
            var backupDir = serverService.GetBackupDirectory();
            if (String.IsNullOrEmpty(backupDir))
            {
                logBackupRestore.Warn("Trying to perform a backup, while there is no backup folder set on server. No backup will be created.");
                return 0;
            }
            return this.PerformBackup(backupDir, retention);
        }

        /// <summary>
        /// Performs backup of query data to the given directory.
        /// </summary>
        /// <param name="directory">Destination directory.</param>
        /// <param name="retention">How many days should data be backed up.</param>
        /// <returns>Backup transaction identification number providing 0 if failed.</returns>
        public int PerformBackup(string directory, int retention)
        {
            logBackupRestore.InfoFormat("Backing up data to: {0}, Retention period set to {1} days", directory, retention);

            var id = serverService.PerformBackup(directory, retention);

            if (id != 0)
                logBackupRestore.InfoFormat("Created backup transaction {0}.", id);
            else
                logBackupRestore.Warn("Backup transaction was not created.");

            return id;
        }

        /// <summary>
        /// Closes transaction of backup.
        /// </summary>
        /// <param name="transactionId">Transaction identification number.</param>
        public void CloseBackup(Int32 transactionId)
        {
            logBackupRestore.InfoFormat("Closing backup transaction {0}.", transactionId);
            serverService.CloseBackup(transactionId);
        }

        public void InterruptMigration(int transactionId)
        {
            logBackupRestore.InfoFormat("Interrupting migration transaction {0}.", transactionId);
            serverService.InterruptMigration(transactionId);
        }

        public bool GetBackupTransactionInformation(int transactionId, out FastbitBackupTransaction transaction, bool includeAffectedFiles)
        {
            logBackupRestore.VerboseFormat("Getting information about backup transaction {0} with affected files {1}.", transactionId, includeAffectedFiles);
            return serverService.GetBackupTransactionInformation(transactionId, out transaction, includeAffectedFiles);
        }

        /// <summary>
        /// Restores database from backup data.
        /// </summary>
        /// <param name="backupsDirectory">Storage root directory.</param>
        /// <param name="destinationDbDirectory">Destination directory.</param>
        /// <param name="firstDay">First day to be restored.</param>
        /// <param name="lastDay">Last day to be restored.</param>
        /// <returns>Restore transaction identification number providing 0 if failed.</returns>
        public Int32 PerformRestore(string backupsDirectory, string destinationDbDirectory, DateTime firstDay, DateTime lastDay)
        {
            logBackupRestore.InfoFormat("Restoring data from {0} to {1} with range from {2} to {3}.", backupsDirectory, destinationDbDirectory, firstDay, lastDay);
            var id = serverService.PerformRestore(backupsDirectory, destinationDbDirectory, firstDay, lastDay);

            if (id != 0)
                logBackupRestore.InfoFormat("Created restore transaction {0}.", id);
            else
                logBackupRestore.Warn("Restore transaction was not created.");

            return id;
        }

        /// <summary>
        /// Restores all data from backup to database.
        /// </summary>
        /// <param name="backupDirectory">Storage root directory.</param>
        /// <param name="destinationDbDirectory">Destination directory</param>
        /// <returns>Identification number of restore transaction providing 0 if failed.</returns>
        public int PerformRestore(string backupDirectory, string destinationDbDirectory)
        {
            logBackupRestore.InfoFormat("Restore all from storage {0} to directory {1}.", backupDirectory, destinationDbDirectory);
            Int32 id = this.PerformRestore(backupDirectory, destinationDbDirectory, DateTime.MinValue, DateTime.MaxValue);
            logBackupRestore.InfoFormat("Restore all from storage {0} to directory {1} finished.", backupDirectory, destinationDbDirectory);
            return id;
        }

        /// <summary>
        /// Starts transaction of database migration to the given directory.
        /// </summary>
        /// <param name="destinationDirectory">Destination directory.</param>
        /// <returns>Id of migration transaction.</returns>
        public int PerformMigration(string destinationDirectory)
        {
            logBackupRestore.InfoFormat("Migrate database to: {0}.", destinationDirectory);
            var id = serverService.PerformMigration(destinationDirectory);

            if (id != 0)
                logBackupRestore.InfoFormat("Created migration transaction {0}.", id);
            else
                logBackupRestore.Warn("Migration transaction was not created.");

            return id;
        }

        public string GetBackupDirectory()
        {
            return serverService.GetBackupDirectory();
        }

        public bool IsFullyInitialized()
        {
            return serverService.IsFullyInitialized();
        }

        public void SetUpdateTypeMapping(Guid productId, string productName, Dictionary<int, string> updateTypeMapping)
        {
            serverService.SetUpdateTypeMapping(productId, productName, updateTypeMapping);
        }

        public FastBitErrorStates GetFastBitHealtStatus()
        {
            return serverService.GetFastBitHealtStatus();
        }

        private static readonly Log log = new Log();
        private static readonly Log logBackupRestore = new Log("Backup_Restore");
    }
}
