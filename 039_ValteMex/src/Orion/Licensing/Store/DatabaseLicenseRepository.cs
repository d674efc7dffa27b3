/*
 * Keeps the license repository in a SQL Server table whose rows hold a revision number and two
 * binary columns, one primary and one ancillary. Reads take the row with the highest revision.
 * Writes go through a MERGE that stamps a new revision and returns it, and they throw outright
 * when the save enabler forbids saving. The same enabler is consulted after base initialization to
 * record a security-policy failure. ValidateRepository separately checks for and creates the
 * marker objects listed in FlagInfo inside one transaction, and SelfDestruct deletes every row
 * before the base clean-up runs.
 */
namespace ValteMex.Orion.Licensing.Store
{
    using System;
    using System.Data;
    using System.Data.SqlClient;

    using ValteMex.Orion.Common;
    using ValteMex.Data.SQL;

    internal class DatabaseLicenseRepository : LicenseRepositoryBase, IPersistentLicenseRepository
    {
        /// <summary>
        /// Decides both whether Save may write and whether Initialize records a security-policy
        /// failure; the constructor rejects null.
        /// </summary>
        private readonly IPersistentLicenseRepositorySaveEnabler _saveEnabler;

        public DatabaseLicenseRepository(IPersistentLicenseRepositorySaveEnabler saveEnabler)
        {
            _saveEnabler = saveEnabler ?? throw new ArgumentNullException("saveEnabler");
        }

        public override bool Initialize()
        {
            var initialized = base.Initialize();

            // Checked after base initialization because the enabler in this code needs Initialized
            // to be true; with that enabler, starting from an empty repository also flags the
            // failure. The base result is returned in either case.
            if (!_saveEnabler.CanSave(this))
            {
                SetSecurityPolicyFailed();
            }

            return initialized;
        }

        protected override int? GetRevisionFromRepository()
        {
            // Gives -2 when the table does not exist, while an existing but empty table makes MAX
            // yield NULL, which becomes null below, so the two states give different results.
            const string query = @"IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = OBJECT_ID(N'[dbo].[Licensing_LicenseStore]') AND OBJECTPROPERTY(id, N'IsUserTable') = 1)
	                                                                       SELECT MAX([Revision]) FROM [dbo].[Licensing_LicenseStore]
                                                                       ELSE
	                                                                       SELECT -2";

            var result = SqlHelper.ExecuteScalar(SqlHelper.GetTextCommand(query));

            if (result != null && result != DBNull.Value)
            {
                return Convert.ToInt32(result);
            }

            return null;
        }

        protected override int Save(byte[] primaryContent, byte[] ancillaryContent, int currentRevision)
        {
            // Throws instead of returning false, so a read-only store surfaces to the caller as an
            // exception.
            if (!_saveEnabler.CanSave(this))
            {
                throw new InvalidOperationException("License store is in read-only mode");
            }

            var command = GetMergeCommand(primaryContent, ancillaryContent, currentRevision);

            using (var reader = SqlHelper.ExecuteReader(command))
            {
                // The result set lists the revisions that the MERGE wrote, and the first one is
                // returned as the new revision.
                if (reader.Read())
                {
                    return reader.GetInt32(0);
                }
            }

            // Reached when the MERGE outputs no row.
            throw new InvalidOperationException("License store has failed to save.");
        }

        protected override void Load(out int? revision, out byte[] primaryStore, out byte[] ancillaryStore)
        {
            // Every output defaults to null, which is also the result for an empty table.
            revision = null;
            primaryStore = null;
            ancillaryStore = null;

            // Only the newest revision is read; older rows, if any, are ignored.
            using (var command = SqlHelper.GetTextCommand("SELECT TOP 1 [Revision], [PrimaryStore], [AncillaryStore] FROM [dbo].[Licensing_LicenseStore] ORDER BY [Revision] DESC"))
            using (var reader = SqlHelper.ExecuteReader(command))
            {
                if (reader.Read())
                {
                    revision = reader.GetInt32(0);
                    primaryStore = ConvertToByteArray(reader.GetValue(1));
                    ancillaryStore = ConvertToByteArray(reader.GetValue(2));
                }
            }
        }

        public override void SelfDestruct()
        {
            try
            {
                using (var command = SqlHelper.GetTextCommand("DELETE FROM [dbo].[Licensing_LicenseStore]"))
                {
                    SqlHelper.ExecuteNonQuery(command);
                    // The base clean-up runs only after the DELETE succeeds; an exception from
                    // either step is caught and logged, not rethrown.
                    base.SelfDestruct();
                }
            }
            catch (Exception ex)
            {
                Log.Error("Unable to destroy database license store due to unexpected db error.", ex);
            }
        }

        public bool ValidateRepository()
        {
            // missingIncreptionData stays true only while no marker has been found to be already
            // present.
            bool allTestsPassed = true, missingIncreptionData = true;

            using (SqlConnection connection = DatabaseFunctions.CreateConnection())
            using (SqlTransaction transaction = connection.BeginTransaction())
            {
                // Each command is bound to the shared connection and transaction so that all
                // marker creations commit or roll back together.
                foreach (var flag in FlagInfo.DefaultFlags)
                {
                    try
                    {
                        // CHECK IF FLAGS ARE THERE
                        using (var command = SqlHelper.GetTextCommand(flag.CheckSql))
                        {
                            command.Connection = connection; command.Transaction = transaction;
                            var flagOK = command.ExecuteScalar();

                            // A non-null first value means the marker already exists, so it is
                            // logged, its creation is skipped and the method will return false.
                            if (flagOK != null && flagOK != DBNull.Value)
                            {
                                Log.Warn("License repository validation failed. " + flag.Id);
                                missingIncreptionData = false;
                                continue;
                            }
                        }

                        // INCEPT DB
                        using (var command = SqlHelper.GetTextCommand(flag.CreateSql))
                        {
                            command.Connection = connection; command.Transaction = transaction;
                            command.ExecuteNonQuery();
                        }
                    }
                    catch (SqlException ex)
                    {
                        // A SQL error ends the loop, and because Commit is then skipped, disposing
                        // the transaction rolls back any marker created earlier in the loop.
                        Log.Warn("License repository validation has failed. " + flag.Id, ex);
                        allTestsPassed = false;
                        break;
                    }
                }

                if (allTestsPassed) transaction.Commit();

                // True only on a run where no marker existed yet and all of them were created. If
                // the extended property already exists but the procedure does not, the procedure
                // is still created and committed, yet the method returns false.
                return missingIncreptionData && allTestsPassed;
            }
        }

        private static byte[] ConvertToByteArray(object dbData)
        {
            // Any value that is not exactly a byte array, including DBNull, becomes null.
            if (dbData == null || dbData == DBNull.Value || dbData.GetType() != typeof(byte[])) return null;

            return (byte[])dbData;
        }

        private static SqlCommand GetMergeCommand(byte[] primaryStore, byte[] ancillaryStore, int? revision)
        {
            // The ON condition compares Revision with itself, so every row with a non-null
            // Revision matches and is updated in place to one more than the larger of its own
            // revision and @revision; only an empty table reaches the INSERT branch. For example,
            // a stored revision 4 with @revision 3 becomes 5, while an empty table with @revision
            // 3 gets a new row with revision 4.
            var command = SqlHelper.GetTextCommand(
@"DECLARE @TmpRevisionStore table (Revision int)
                      MERGE [dbo].[Licensing_LicenseStore] USING ( VALUES(@p,@a) ) AS revise (primaryStore, ancillaryStore)
                                 ON [dbo].[Licensing_LicenseStore].[Revision] = [dbo].[Licensing_LicenseStore].[Revision]
                                 WHEN MATCHED THEN
                                    UPDATE SET [Revision] = (SELECT 1+MAX(v) FROM (VALUES ([Revision]), (@revision)) AS value(v)), [PrimaryStore] = revise.primaryStore, [AncillaryStore] = revise.AncillaryStore
                                 WHEN NOT MATCHED THEN
                                    INSERT ([Revision],[PrimaryStore],[AncillaryStore]) VALUES(@revision + 1, revise.PrimaryStore, revise.AncillaryStore)
                                OUTPUT
                                    inserted.[Revision] INTO @TmpRevisionStore;
                      SELECT [Revision] FROM @TmpRevisionStore");

            // A null revision is sent as -1, so an insert into an empty table starts at revision
            // 0.
            command.Parameters.Add("@revision", SqlDbType.Int).Value = revision ?? -1;
            // Null content is stored as SQL NULL.
            command.Parameters.Add("@p", SqlDbType.VarBinary).Value = primaryStore ?? (object)DBNull.Value;
            command.Parameters.Add("@a", SqlDbType.VarBinary).Value = ancillaryStore ?? (object)DBNull.Value;

            return command;
        }
    }
}
