/*
 * Brings the results of scheduled discovery jobs into the client's map files. GetLatestJobResult
 * asks the scheduling service for a job's result according to its saving mode, and records the
 * path in the map's job profile as LatestJobResult. The two automatic-scan methods then merge that
 * result into the map. When the license and server details allow, they export the merged maps
 * through ExportNAMap. Map passwords come from CredentialsCache throughout, and each database is
 * opened through its own SQLiteConnectionProvider inside a using block.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using ValteMex.NTM.Client.Controller;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Client.ServiceReferences;
using ValteMex.NTM.Client.UserControls.MapNotificationBar;
using ValteMex.NTM.JobSchedulingService.Contract;
using ValteMex.NTM.BusinessLayer.Jobs.MergingJobResults;
using ValteMex.NTM.NAIntegrationLogic.Helpers;

namespace ValteMex.NTM.Client.Helpers
{
    using ValteMex.Logging;

    internal static class ScheduledMapHelper
    {
        private readonly static Log Log = new Log();

        /// <summary>
        /// Returns the path of the job's latest result, or null when an input is missing or no
        /// usable result exists. A stored LatestJobResult is returned as it is, without contacting
        /// the service. Otherwise the path is fetched, possibly filtered, saved into the profile in
        /// the client map and then returned.
        /// </summary>
        internal static string GetLatestJobResult(string clientMapPath, JobProfile jobProfile)
        {
            if (string.IsNullOrEmpty(clientMapPath) || jobProfile == null)
            {
                return null;
            }
            if (!string.IsNullOrEmpty(jobProfile.LatestJobResult))
            {
                return jobProfile.LatestJobResult;
            }

            // The client map connection stays open for the whole lookup; it is used to check the
            // map's own histories and to store the updated profile at the end.
            using (var connectionProvider = new SQLiteConnectionProvider(clientMapPath, getPassword: () => CredentialsCache.Instance.GetMapPassword(clientMapPath)))
            {
                string resultPath = string.Empty;
                if (jobProfile.DiscoverySavingMode.Equals(DiscoverySavingMode.Manually)
                    || jobProfile.DiscoverySavingMode.Equals(DiscoverySavingMode.Automatically))
                {
                    ScheduledJobLocalResult result;
                    using (var client = new SchedulingSvcClient())
                    {
                        // The second argument is true for Manually and false for Automatically.
                        result = client.GetJobResult(jobProfile.Id, !jobProfile.DiscoverySavingMode.Equals(DiscoverySavingMode.Automatically)) as ScheduledJobLocalResult;
                    }

                    if (result != null)
                    {
                        resultPath = result.FileName;
                        if (jobProfile.DiscoverySavingMode.Equals(DiscoverySavingMode.Automatically))
                        {
                            // Only automatic results are opened and filtered, using the password
                            // that comes with the result.
                            using (var resultProvider = new SQLiteConnectionProvider(result.FileName, getPassword: () => result.Password))
                            {
                                var resultDataAccessFactory = new DirectDataAccessorsFactory();
                                resultDataAccessFactory.Initialize(new Data.Storages.DefaultStorage(resultProvider));
                                var localDiscoveryHistoryAccessor = resultDataAccessFactory.GetDataAccessor<IDiscoveryHistoryDataAccessor>();
                                var discoveryHistories = localDiscoveryHistoryAccessor.GetAllDiscoveryHistory();
                                // A result without any discovery history is dropped: both the
                                // returned path and the profile's LatestJobResult become null.
                                if (discoveryHistories != null && discoveryHistories.Count > 0)
                                {
                                    // The same factory is initialised again over the client map to
                                    // get an accessor for the client's histories; the earlier
                                    // accessor is used again below for the deletion.
                                    resultDataAccessFactory.Initialize(new Data.Storages.DefaultStorage(connectionProvider));
                                    var discoveryHistoryAccessor = resultDataAccessFactory.GetDataAccessor<IDiscoveryHistoryDataAccessor>();
                                    var firstHistory = discoveryHistories.FirstOrDefault(i => i.Name == "FirstAutomaticMerge");
                                    if (firstHistory != null)
                                    {
                                        var allHistories = discoveryHistoryAccessor.GetAllDiscoveryHistory();
                                        if (allHistories != null && allHistories.Count > 0)
                                        {
                                            // When the client map already has histories, the
                                            // result's "FirstAutomaticMerge" entry is removed from
                                            // the list and deleted through the result accessor. If
                                            // it was the only entry, the path is cleared.
                                            discoveryHistories.Remove(firstHistory);
                                            if (discoveryHistories.Count == 0)
                                            {
                                                resultPath = jobProfile.LatestJobResult = null;
                                            }
                                            localDiscoveryHistoryAccessor.DeleteDiscoveryHistoryById(firstHistory.Id);
                                        }
                                    }
                                }
                                else
                                {
                                    resultPath = jobProfile.LatestJobResult = null;
                                }
                            }
                        }
                    }
                }

                // NewMap mode turns each local result of the job into a separate new map file
                // instead of merging it.
                if (jobProfile.DiscoverySavingMode.Equals(DiscoverySavingMode.NewMap))
                {
                    IEnumerable<ScheduledJobResultBase> jobResults;
                    using (var client = new SchedulingSvcClient())
                    {
                        jobResults = client.GetAllJobResults(jobProfile.Id);
                    }

                    if (jobResults != null)
                    {
                        // Server details are looked up only when the license allows it; with null
                        // details, ExportNAMap skips the server export.
                        COREConnectionDetails serverDetails = LicenseHelper.AllowedByLicense() ? DiscoveryProfileHelper.GetCoreServerConnectionDetails(clientMapPath) : null;
                        if (serverDetails != null)
                        {
                            serverDetails.MapId = null;
                        }

                        var resultPaths = new StringBuilder();
                        // Each local result is copied to a new map, its source file is deleted and
                        // the new map is exported. Results that are not ScheduledJobLocalResult
                        // are skipped.
                        foreach (var item in jobResults)
                        {
                            var result = item as ScheduledJobLocalResult;
                            if (result != null)
                            {
                                string resultMapPath = SaveServerMapFileAsNewMap(result, jobProfile);
                                resultPaths.AppendFormat("{0};", resultMapPath);
                                CleanUpHelper.DeleteSpecificMap(result.FileName);
                                ExportNAMap(resultMapPath, serverDetails);
                            }
                        }
                        // Each path is followed by a semicolon, so two results give "A;B;" and the
                        // stored value is a list rather than one file path. No results give an
                        // empty string, and then nothing is stored.
                        resultPath = resultPaths.ToString();
                    }
                }

                // Only a non-empty path is written back, by storing the whole profile in the
                // client map. In the cleared cases the profile keeps its null LatestJobResult, and
                // that null is what the method returns.
                if (!string.IsNullOrEmpty(resultPath))
                {
                    jobProfile.LatestJobResult = resultPath;
                    var dataAccessorsFactory = new DirectDataAccessorsFactory();
                    dataAccessorsFactory.Initialize(new Data.Storages.DefaultStorage(connectionProvider));
                    var jobProfileAccessor = dataAccessorsFactory.GetDataAccessor<IJobProfileDataAccessor>();
                    jobProfileAccessor.StoreProfiles(new List<JobProfile> { jobProfile });
                }
            }

            return jobProfile.LatestJobResult;
        }

        /// <summary>
        /// Copies a server result file into the map storage folder as a new map named after the job
        /// profile. It caches the result's password for the new file, writes the profile into it
        /// and returns its path; missing inputs give null.
        /// </summary>
        private static string SaveServerMapFileAsNewMap(ScheduledJobLocalResult result, JobProfile jobProfile)
        {
            if (jobProfile == null || result == null || string.IsNullOrEmpty(result.FileName))
            {
                return null;
            }

            //create new map file from server result
            string publicFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string mapName = jobProfile.Name;
            string mapFileNametWithExtension = string.Format("{0}{1}", mapName, DataSettings.MapFileExtension);
            // The MapfilesStorage setting is a format string that receives the common application
            // data folder. The combined path then goes through ModifyMapPathIfNeeded before the
            // copy.
            string newMapFilePath = Path.Combine(string.Format(ConfigurationManager.AppSettings["MapfilesStorage"], publicFolderPath), mapFileNametWithExtension);
            newMapFilePath = DiscoveryProfileHelper.ModifyMapPathIfNeeded(newMapFilePath);
            // File.Copy does not overwrite, so a file that already exists at the final path raises
            // an IOException.
            File.Copy(result.FileName, newMapFilePath);
            // The copy keeps the result's password, so that password is cached under the new path
            // before the file is opened below.
            CredentialsCache.Instance.SaveNewPassword(newMapFilePath, result.Password);

            //save JobProfile into created map file
            using (var connectionProvider = new SQLiteConnectionProvider(newMapFilePath, getPassword: () => result.Password))
            {
                var dataAccessorsFactory = new DirectDataAccessorsFactory();
                dataAccessorsFactory.Initialize(new Data.Storages.DefaultStorage(connectionProvider));
                var jobProfileAccessor = dataAccessorsFactory.GetDataAccessor<IJobProfileDataAccessor>();
                jobProfileAccessor.StoreProfiles(new List<JobProfile> { jobProfile });
            }

            RoleHelper.readWriteAcess(newMapFilePath);
            return newMapFilePath;
        }

        /// <summary>
        /// Exports each map held in a map file to the core server through a proxy file beside it.
        /// An empty path throws, and null server details mean nothing is exported.
        /// </summary>
        private static void ExportNAMap(string mapPath, COREConnectionDetails serverDetails)
        {
            if (string.IsNullOrEmpty(mapPath))
            {
                throw new ArgumentNullException("mapPath");
            }

            if (serverDetails == null)
            {
                return;
            }

            // Every occurrence of the map extension text in the path is replaced with the proxy
            // extension.
            string naFilePath = mapPath.Replace(DataSettings.MapFileExtension, TransferHelper.ProxyFileExtesion);
            List<Data.Models.Discovery.DiscoveredNodeEntry> discoveredIps;
            var allMaps = MapController.GenerateAllMapData(mapPath, out discoveredIps, false);
            // All maps are written to the same proxy file, so each pass overwrites it before
            // ExportToCore uploads it.
            foreach (var mapData in allMaps)
            {
                var control = ExportHelper.CreateControlForExport(mapData);
                ExportHelper.ExportToNa(naFilePath, control.NDrawDocument, control.MapEntity, null, new List<string>());
                ExportHelper.ExportToCore(naFilePath, serverDetails, true);
                RoleHelper.readWriteAcess(naFilePath);
            }
        }

        /// <summary>
        /// Chacks results of automatic scan for non-active tabs (maps)
        /// </summary>
        internal static void UpdateAllAutomaticScanResults()
        {
            Log.Debug("Start checking of Automatic scan results for closed maps.");

            var mapFilesChecker = new MapFilesMapper.MapFilesChecker();
            // Works on a list snapshot of the map links not marked as removed. Each map has its
            // own try, so a failure is logged and the loop moves on to the next map.
            foreach (var scheduledMap in mapFilesChecker.AllMapLinks.Except(mapFilesChecker.RemovedMapLinks).ToList())
            {
                try
                {
                    if(FileHelper.IsFileLocked(scheduledMap.MapPath))
                    {
                        //If the file is opened at server we will wait for the server to finish work with it
                        continue;
                    }

                    JobProfile jobProfile;
                    using (var connectionProvider = new SQLiteConnectionProvider(scheduledMap.MapPath, getPassword: () => CredentialsCache.Instance.GetMapPassword(scheduledMap.MapPath)))
                    {
                        var dataAccessorsFactory = new DirectDataAccessorsFactory();
                        dataAccessorsFactory.Initialize(new Data.Storages.DefaultStorage(connectionProvider));
                        var jobProfileAccessor = dataAccessorsFactory.GetDataAccessor<IJobProfileDataAccessor>();
                        // First throws when the map holds no job profile, and the catch below logs
                        // it. Only the first profile is considered, and only the automatic saving
                        // mode goes on from here.
                        jobProfile = jobProfileAccessor.GetProfiles().First();
                        if (jobProfile.DiscoverySavingMode != DiscoverySavingMode.Automatically)
                        {
                            continue;
                        }

                        // This call may contact the scheduling service and store the path it finds
                        // in the map's profile while this same connection is open.
                        string latestJobResult = GetLatestJobResult(scheduledMap.MapPath, jobProfile);
                        if (string.IsNullOrEmpty(latestJobResult) || !File.Exists(latestJobResult))
                        {
                            continue;
                        }

                        Log.Debug("Start merging for closed map");
                        // The result file is opened with the client map's cached password.
                        using (var resultConnectionProvider = new SQLiteConnectionProvider(latestJobResult, getPassword: () => CredentialsCache.Instance.GetMapPassword(scheduledMap.MapPath)))
                        {
                            var mapMerger = new MergingDiscoveryResults(resultConnectionProvider, connectionProvider);

                            //Merge. The result is saved into the provided connection provider.
                            mapMerger.MergeMapFiles();
                            mapMerger.SaveResults(false, true, true);
                        }
                        // The profile id is removed only after the merge has been saved. The
                        // export runs after the map connection has been disposed.
                        NotificationBarMessageRejection1Helper.RemoveProfileId(jobProfile.Id.ToString());
                    }

                    //Apply changes to the core
                    Log.Debug("Start NA export for closed map");
                    var serverDetails = LicenseHelper.AllowedByLicense() ? DiscoveryProfileHelper.GetCoreServerConnectionDetails(scheduledMap.MapPath) : null;
                    ExportNAMap(scheduledMap.MapPath, serverDetails);
                    Log.Debug("Finished NA export for closed map");
                }
                catch (Exception e)
                {
                    // Only the exception message is logged, and the loop goes on with the next
                    // map.
                    Log.ErrorFormat("Automatic scan results checking for '{0}' map has failed. Exception details: {1}", scheduledMap.MapPath, e.Message);
                }
            }
        }

        /// <summary>
        /// Merge an export results for AutoresultScan profile
        /// </summary>
        internal static void ApplyResultsForAutomaticScan(string mapPath)
        {
            if (string.IsNullOrEmpty(mapPath))
            {
                return;
            }
            // Unlike UpdateAllAutomaticScanResults, this uses the stored LatestJobResult directly.
            // It does not ask the service, check that the file exists or skip locked files.
            var jobProfile = DiscoveryProfileHelper.GetProfile(mapPath);
            if (!jobProfile.DiscoverySavingMode.Equals(DiscoverySavingMode.Automatically) || string.IsNullOrEmpty(jobProfile.LatestJobResult))
            {
                return;
            }

            Log.Debug("Starting map merging for inactive tab's map");
            try
            {
                using (var clientConnectionProvider = new SQLiteConnectionProvider(mapPath, getPassword: () => CredentialsCache.Instance.GetMapPassword(mapPath)))
                {
                    using (var resultConnectionProvider = new SQLiteConnectionProvider(jobProfile.LatestJobResult, getPassword: () => CredentialsCache.Instance.GetMapPassword(mapPath)))
                    {
                        var mapMerger = new MergingDiscoveryResults(resultConnectionProvider, clientConnectionProvider);

                        //Merge. The result is saved into the provided connection provider.
                        mapMerger.MergeMapFiles();
                        mapMerger.SaveResults(false, true, true);
                    }
                }
                // This is reached only when the merge finished without an exception.
                NotificationBarMessageRejection1Helper.RemoveProfileId(jobProfile.Id.ToString());

                //Apply changes to the core
                var serverDetails = LicenseHelper.AllowedByLicense() ? DiscoveryProfileHelper.GetCoreServerConnectionDetails(mapPath) : null;

                Log.Debug("Starting 'ExportNAMap' for inactive tab's map");
                ExportNAMap(mapPath, serverDetails);
                Log.Debug("Finished 'ExportNAMap' for inactive tab's map");
            }
            catch (Exception e)
            {
                // Errors from merging or exporting are logged with the exception and not rethrown;
                // a failed merge also skips the notification removal and the export.
                Log.Error("Error has occurred during applying job results for inactive tab.", e);
            }
        }
    }
}
