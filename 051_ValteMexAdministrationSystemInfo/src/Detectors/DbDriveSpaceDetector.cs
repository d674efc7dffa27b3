/*
 * Finds the size and free space of the disk volume holding the SQL Server instance's default data
 * path, querying the server over one connection from the injected database helper.
 * GetDbDriveSpaceInfo reads the server edition first, skips the volume lookup for SQL Azure, then
 * queries volume statistics for the database files and wraps the first row. Every failure path
 * yields null: no edition, Azure, no matching volume row, or any exception, which is logged rather
 * than rethrown.
 */
using System;
using System.Data;
using ValteMex.Administration.Common.Wrappers;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Wrappers;
using ValteMex.Logging;
using ValteMex.Data.SQL;

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
    public class DbDriveSpaceDetector : IDbDriveSpaceDetector
    {
        private readonly IDatabaseHelperWrapper dbHelper;
        private readonly ILogger logger;

        public DbDriveSpaceDetector(IDatabaseHelperWrapper dbHelper, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(dbHelper, "dbHelper");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.dbHelper = dbHelper;
            logger = loggerFactory(GetType());
        }

        public IDriveSpaceWrapper GetDbDriveSpaceInfo()
        {
            try
            {
                // This stays null unless the volume query returns a row, so each early return
                // below hands back null.
                DriveSpaceWrapper driveSpaceInfo = null;
                string dbEdition = string.Empty;

                using (var connection = dbHelper.CreateConnectionWithRefreshAndRetry())
                {
                    var getDbEditionQuery = @"SELECT SERVERPROPERTY('edition')";

                    using (IDbCommand command = dbHelper.CreateSqlCommand(getDbEditionQuery, connection))
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            dbEdition = DatabaseFunctions.GetString(reader, 0);
                        }
                    }

                    // Without an edition the Azure check below cannot be made, so the method stops
                    // here.
                    if (string.IsNullOrEmpty(dbEdition))
                    {
                        logger.Warn("Unable to detect database edition");
                        return driveSpaceInfo;
                    }
                    logger.Info(string.Format("Database edition: {0}", dbEdition));

                    //azure has no volumes
                    if (dbEdition.IndexOf("Azure") > -1)
                    {
                        logger.Info("Skipping calculation for SQL Azure database");
                        return driveSpaceInfo;
                    }

                    // Volumes are matched against the first three characters of the instance
                    // default data path, e.g. 'D:\' from 'D:\SQLData\'. DISTINCT and GROUP BY
                    // collapse the rows repeated for each database file on that volume. Bytes are
                    // integer-divided twice by 1024 and then by 1024.0, so 500107862016 becomes
                    // 476940 and then the decimal 465.76171875.
                    var driveQuery = $@"
                        SELECT DISTINCT volume_mount_point AS Drive, 
                                total_bytes/1024/1024/1024.0 As Capacity,
                                available_bytes/1024/1024/1024.0 AS FreeSpace
                          FROM sys.master_files f CROSS APPLY 
                               sys.dm_os_volume_stats(f.database_id, f.file_id)
                          WHERE volume_mount_point = SUBSTRING(CAST(SERVERPROPERTY('InstanceDefaultDataPath') AS NVARCHAR),1,3)
                        GROUP BY volume_mount_point, 
                                 total_bytes/1024/1024/1024.0, 
                                 available_bytes/1024/1024/1024.0 
                        ORDER BY 1";

                    using (IDbCommand command = dbHelper.CreateSqlCommand(driveQuery, connection))
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row is used.
                        if (reader.Read())
                        {
                            var driveLetter = DatabaseFunctions.GetString(reader, 0);
                            // The bigint divided by 1024.0 comes back as a numeric value, hence
                            // the decimal cast. decimal.ToInt32 truncates toward zero, so 465.76
                            // becomes 465.
                            var capacity = decimal.ToInt32(((decimal)reader.GetValue(1)));
                            var freeSpace = decimal.ToInt32(((decimal)reader.GetValue(2)));
                            driveSpaceInfo = new DriveSpaceWrapper(driveLetter, capacity, freeSpace);
                        }
                        else
                        {
                            logger.Warn("Unable to read database drive info");
                        }
                    }

                    return driveSpaceInfo;
                }
            }
            catch (Exception ex)
            {
                // Despite the message, any exception in the method ends here, including query or
                // cast errors raised after the connection opened.
                logger.Error("Database connection failed. Cannot get drive info from the DB. Returning null", ErrCode.From(1000, ex));
                return null;
            }
        }
    }
}
