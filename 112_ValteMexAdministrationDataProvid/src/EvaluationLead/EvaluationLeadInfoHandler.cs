/*
 * Chooses where the evaluation lead record lives: in the database table when it exists, otherwise
 * in the JSON file, with a web setting as a read-only fallback. GetAndSyncStorage moves data from
 * the file into the table once the table appears, then deletes the file. Every write first asks
 * the database repository whether the table exists. That check can itself add missing columns, so
 * each call may run schema work before the data write.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders.EvaluationLead
{
    public class EvaluationLeadInfoHandler : IEvaluationLeadInfoHandler
    {
        private readonly IEvaluationLeadInfoDatabaseRepository databaseRepository;
        private readonly IEvaluationLeadInfoFileRepository fileRepository;
        private readonly IWebSettingsDatabaseRepository webSettingDatabaseRepository;

        public EvaluationLeadInfoHandler(IEvaluationLeadInfoDatabaseRepository databaseRepository, IEvaluationLeadInfoFileRepository fileRepository, IWebSettingsDatabaseRepository webSettingDatabaseRepository)
        {
            Require.NotNull(databaseRepository, nameof(databaseRepository));
            Require.NotNull(fileRepository, nameof(fileRepository));
            Require.NotNull(webSettingDatabaseRepository, nameof(webSettingDatabaseRepository));
            this.databaseRepository = databaseRepository;
            this.fileRepository = fileRepository;
            this.webSettingDatabaseRepository = webSettingDatabaseRepository;
        }

        /// <summary>
        /// Order matters: a file still on disk takes priority because it may hold data written
        /// before the table existed. The web setting is used only while the table holds no lead row.
        /// </summary>
        public EvaluationLeadInfo GetAndSyncStorage()
        {
            if (fileRepository.FileExists())
            {
                var eval = fileRepository.Get();
                // Syncing happens before the return, and the caller still gets the data read from
                // the file, whether or not the sync moved it to the table.
                TrySyncStorage(eval);
                return eval;
            }

            // A table without a lead row reads as a record with no CustomerPersonalInfo.
            var stored = databaseRepository.TableExists() ? databaseRepository.Get() : null;

            // stored is null when the table is missing, so the ?. makes that case also fall
            // through to the web setting check.
            if (stored?.CustomerPersonalInfo == null && webSettingDatabaseRepository.SettingExists())
            {
                return webSettingDatabaseRepository.GetEvaluationLeadInfoFromWebSettings();
            }

            return stored ?? new EvaluationLeadInfo();
        }

        /// <summary>
        /// Each write goes to only one store, chosen again on every call. With no table, the file
        /// is created or overwritten.
        /// </summary>
        public void Set(EvaluationLeadInfo info)
        {
            if (databaseRepository.TableExists())
            {
                databaseRepository.Set(info);
            }
            else
            {
                fileRepository.Set(info);
            }
        }

        public void SetCustomerPersonalInfo(CustomerPersonalInfo info)
        {
            if (databaseRepository.TableExists())
            {
                databaseRepository.SetCustomerPersonalInfo(info);
            }
            else
            {
                fileRepository.SetCustomerPersonalInfo(info);
            }
        }

        public void SetDetails(string details)
        {
            if (databaseRepository.TableExists())
            {
                databaseRepository.SetDetails(details);
            }
            else
            {
                fileRepository.SetDetails(details);
            }
        }

        /// <summary>
        /// The file is deleted only after the database write returns. If that write throws, the
        /// exception leaves this method with the file intact, so the next GetAndSyncStorage call
        /// tries the sync again from the file.
        /// </summary>
        private void TrySyncStorage(EvaluationLeadInfo info)
        {
            if (databaseRepository.TableExists())
            {
                databaseRepository.Set(info);
                fileRepository.DeleteFile();
            }
        }
    }
}
