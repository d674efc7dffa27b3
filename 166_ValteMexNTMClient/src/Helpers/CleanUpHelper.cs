/*
 * Removes a user's scheduled jobs, map-file links, stored map files and their cached passwords.
 * ClearUserData reads the job mappings from the config file. For each one it asks the scheduling
 * service to drop the job and removes the matching link from MapFilesChecker, then saves the links
 * once and deletes every map file in the configured storage folder. Each map deletion goes through
 * DeleteSpecificMap, which drops the cached credential only after the file itself is removed.
 * CleanScheduledDiscovery handles one map: it reads the map's first job profile from its SQLite
 * store and, only when that job is scheduled, removes its latest result map, its job and its link.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Configuration = System.Configuration.ConfigurationManager;
using System.Windows.Forms;
using ValteMex.Logging;
using ValteMex.NTM.Client.MapFilesMapper;
using ValteMex.NTM.Client.ServiceReferences;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.Helpers
{
    public static class CleanUpHelper
    {
        #region Fields
        private static readonly Log Log = new Log();
        #endregion

        #region Public methods

        /// <summary>
        /// Clears user's data.
        /// </summary>
        public static void ClearUserData()
        {
            try
            {
                // Each mapping carries a JobId; with no mappings, the scheduler and link store are
                // left untouched and only map files are deleted.
                var mappings = ConfigOperations.LoadConfigFileData();
                if (mappings.Count > 0)
                {
                    var linksSvc = new MapFilesChecker();
                    using (var schedulingService = new SchedulingSvcClient())
                    {
                        foreach (var job in mappings)
                        {
                            // A service failure here leaves the loop, so SaveData and
                            // ClearUserMaps are skipped and the error is only logged below.
                            schedulingService.RemoveJobs(new[] { job.JobId });
                            linksSvc.RemoveLinkByJobId(job.JobId);
                        }
                    }
                    // Called once after the loop, so every link removal is written together.
                    linksSvc.SaveData();
                }
                ClearUserMaps();
            }
            catch (Exception ex)
            {
                // Only the message is logged and nothing is rethrown, so callers are not told the
                // cleanup failed.
                Log.ErrorFormat("Failed to clean up user data. Error details: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Clears user's try and share mappings.
        /// </summary>
        public static void ClearUserMaps()
        {
            string localAppDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The MapfilesStorage setting is a format string whose {0} is filled with the common
            // application data folder path.
            DirectoryInfo localAppFolder = new DirectoryInfo(String.Format(Configuration.AppSettings.Get("MapfilesStorage"), localAppDataFolderPath));
            // The extension comparison ignores case, so upper- and lower-case spellings of
            // DataSettings.MapFileExtension both match.
            var mapFiles = localAppFolder.GetFiles().Where(a => string.Equals(a.Extension, DataSettings.MapFileExtension, StringComparison.OrdinalIgnoreCase));
            foreach (var file in mapFiles)
            {
                DeleteSpecificMap(file.FullName);
            }
        }

        /// <summary>
        /// Deletes a specific map mapping and file
        /// </summary>
        /// <param name="filePath">A path to the specific file</param>
        public static void DeleteSpecificMap(string filePath)
        {
            if (String.IsNullOrEmpty(filePath))
                return;

            // The credential is removed only when RemoveFile reports success, so a file that stays
            // on disk keeps its cached password.
            if (FileHelper.RemoveFile(filePath))
            {
                CredentialsCache.Instance.Remove(filePath);
            }
        }

        public static void CleanScheduledDiscovery(MapData mapData)
        {
            if (mapData == null)
                return;

            JobProfile job = null;

			// The password for opening the map is looked up in the credential cache by map path,
			// and the connection is disposed right after the profile is read.
			using (var conProvider = new SQLiteConnectionProvider(mapData.MapPath, getPassword: () => CredentialsCache.Instance.GetMapPassword(mapData.MapPath)))
			{
				var daFactory = new DirectDataAccessorsFactory();
				daFactory.Initialize(new DefaultStorage(conProvider));
				// Only the first job profile of the map is considered.
				job = daFactory.GetDataAccessor<ValteMex.NTM.Data.DAL.Contracts.IJobProfileDataAccessor>().GetProfiles().First();
			}

			// A job counts as scheduled when it has a non-zero frequency or a cron expression; a
			// Frequency of 00:00:00 with an empty cron expression means nothing is cleaned.
			if (job.Frequency != TimeSpan.Zero || !string.IsNullOrEmpty(job.CronExpresssion))
            {
                try
                {
                    // LatestJobResult is treated as the path of a result map, which is deleted
                    // with its cached credential.
                    if (!String.IsNullOrEmpty(job.LatestJobResult))
                        DeleteSpecificMap(job.LatestJobResult);

                    using (var schedulingService = new SchedulingSvcClient())
                    {
                        schedulingService.RemoveJobs(new[] { job.Id });
                    }

                    MapFilesChecker linksSvc = new MapFilesChecker();
                    linksSvc.RemoveLinkByPath(mapData.MapPath);
                    linksSvc.SaveData();
                }
                catch (Exception ex)
                {
                    // The error is logged with the map path and not rethrown.
                    Log.ErrorFormat("Failed to clean up {0} map scheduling. Error details: {1}", mapData.MapPath, ex.Message);
                }
            }
        }
        #endregion
    }
}
