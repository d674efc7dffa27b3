/*
 * Reads license assignments from the database and maps each row to an SeLicenseDetailModel with
 * key, server name, server type and pool name. The query first checks whether the assignments
 * table exists and returns a single NULL row when it does not. ReadLicenseAssignmentDetails skips
 * that row, so older databases yield an empty list instead of an error. Any failure is logged,
 * reported through the OIP handler and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Wrappers;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.SystemInfoCollector
{
    public class LicenseAssignmentsProvider : ILicenseAssignmentsProvider
    {
        private readonly IDatabaseHelperWrapper dbHelper;
        private readonly IOipHandler oipHandler;
        private readonly ILogger logger;

        public LicenseAssignmentsProvider(IDatabaseHelperWrapper dbHelper, IOipHandler oipHandler, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(dbHelper, nameof(dbHelper));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            this.dbHelper = dbHelper;
            this.oipHandler = oipHandler;
            logger = loggerFactory.Invoke(GetType());
        }

        /// <summary>
        /// When the table is missing, the single row has NULL in column 0, which is the marker
        /// ReadLicenseAssignmentDetails checks. Otherwise the left joins keep assignments that have
        /// no matching server or pool, with NULLs in those columns.
        /// </summary>
        private const string LicensesQuery =
            @"IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = 'dbo' AND  TABLE_NAME = 'Licensing_LicenseAssignments')
                    BEGIN
                        SELECT null
                    END
                    ELSE
                        BEGIN
                            SELECT l.LicenseKey, e.HostName, e.ServerType, f.DisplayName, f.Enabled 
                            FROM Licensing_LicenseAssignments l  (nolock)
                            left Join OrionServers e ON e.OrionServerId = l.OrionServerId 
                            left Join Ha_Pools f ON f.PoolId = l.OrionPoolId
                        END
            ";

        /// <summary>
        /// The reader is consumed completely inside the using blocks, and the returned list is
        /// independent of it. Rows rejected by ReadLicenseAssignmentDetails are left out rather
        /// than added as null.
        /// </summary>
        public IReadOnlyCollection<SeLicenseDetailModel> GetOrionLicenseAssignments()
        {
            try
            {
                using (var connection = dbHelper.CreateConnectionWithRefreshAndRetry())
                {
                    using (var command = dbHelper.CreateSqlCommand(LicensesQuery, connection))
                    {
                        using (var reader = command.ExecuteReader())
                        {
                            var results = new List<SeLicenseDetailModel>();

                            while (reader.Read())
                            {
                                var licenseDetailResult = ReadLicenseAssignmentDetails(reader);
                                if (licenseDetailResult != null)
                                {
                                    results.Add(licenseDetailResult);
                                }
                            }
                            return results;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("Database connection failed. Cannot get LicenseAssignments servers from the DB.", e);
                oipHandler.SendEvent("Database connection failed", string.Format(OipStrings.DatabaseConnectionFailed, 1000), false, false);
                throw;
            }
        }

        private SeLicenseDetailModel ReadLicenseAssignmentDetails(IDataReader reader)
        {
            // Column 0 is the license key; a NULL key, including the single row returned for a
            // missing table, makes this return null so the caller skips the row.
            if (reader.IsDBNull(0))
            {
                logger.Debug("There is no license Assignments available for that machine, probably older products version, skipping");
                return null;
            }
            // Maps columns 0 to 3 by position, so the column order in LicensesQuery must stay
            // aligned with these indexes. A NULL server, type or pool column becomes an empty
            // string; an empty type then becomes a null Type.
            var licenseAssignment = new SeLicenseDetailModel
            {
                LicenseKey = SafeGetString(reader, 0),
                ServerName = SafeGetString(reader, 1),
                Type = GetOrionServerType(SafeGetString(reader, 2)),
                PoolName = SafeGetString(reader, 3),
            };

            logger.Debug($"Detected license assignment: key: {MaskLicenseKey(licenseAssignment.LicenseKey)} expiration date: {licenseAssignment.MaintananceExpirationDate}\r\n                            " +
            $"pool name: {licenseAssignment.PoolName} server name: {licenseAssignment.ServerName} servertype: {licenseAssignment.Type}");

            return licenseAssignment;
        }

        /// <summary>
        /// Keeps only the last four characters, e.g. "ABCDEFGH" becomes "****EFGH". A null, empty
        /// or four-character-or-shorter key becomes exactly "****", so short keys are never shown.
        /// </summary>
        private static string MaskLicenseKey(string licenseKey)
        {
            if (string.IsNullOrEmpty(licenseKey) || licenseKey.Length <= 4)
            {
                return "****";
            }
            return new string('*', licenseKey.Length - 4) + licenseKey.Substring(licenseKey.Length - 4);
        }

        /// <summary>
        /// Returns an empty string instead of null for a NULL column.
        /// </summary>
        private static string SafeGetString(IDataReader reader, int colIndex)
        {
            if (!reader.IsDBNull(colIndex))
            {
                return reader.GetString(colIndex);
            }
            return string.Empty;
        }
        /// <summary>
        /// Empty input gives null. Otherwise Enum.Parse requires an exact, case-sensitive member
        /// name and throws ArgumentException for an unknown value, which ends the whole read
        /// through the catch in GetOrionLicenseAssignments.
        /// </summary>
        private static OrionServerType? GetOrionServerType(string typeString)
        {
            if (typeString.IsNullOrEmpty())
            {
                return null;
            }
            return (OrionServerType)Enum.Parse(typeof(OrionServerType), typeString);
        }
    }
}
