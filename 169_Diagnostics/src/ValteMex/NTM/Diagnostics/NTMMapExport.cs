/*
 * Puts a user-chosen map file and SNMP walk files into the diagnostics zip, with stored
 * credentials stripped from the map. Run gets the inputs from MapDialogForm and copies the map and
 * each walk into the application startup folder, then works only on those copies. DropSecureData
 * checks the password and backs up map data and discovery history. It sets the file's password to
 * empty, clears SNMP v2, v3 and username credentials, restores the backups, and resets the first
 * job profile. The copies are zipped under the configured folders and deleted afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

using ValteMex.Logging;

using ICSharpCode.SharpZipLib.Zip;

using ValteMex.Diagnostics;
using ValteMex.NTM.BusinessLayer.Models;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DAL;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.Orion.Common;

namespace ValteMex.NTM.Diagnostics
{
    public class NTMMapExport : Task
    {
        private static readonly Log Log = new Log();

        private readonly string _description;
        private readonly string _outputPath;
        /// <summary>
        /// These hold the zip folders for the map and for the walks, read from the OutputPath and
        /// OutputSnmpWalksPath attributes.
        /// </summary>
        private readonly string _outputSnmpWalksPath;

        public NTMMapExport(XmlNode node)
        {
            _description = GetAttribute(node, "Description", false);
            _outputPath = GetAttribute(node, "OutputPath", false);
            _outputSnmpWalksPath = GetAttribute(node, "OutputSnmpWalksPath", false);
        }

        public override string Description
        {
            get { return _description; }
        }

        public override void Run(ZipOutputStream zipStream, IDictionary<string, string> dupWatcher)
        {
            var mapFile = string.Empty;
            var password = string.Empty;
            var snmpWalkFiles = new List<string>();

            var mapDialog = new MapDialogForm();
            // Any result other than OK leaves mapFile empty, so the check below logs an error and
            // nothing is zipped.
            if (mapDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                password = mapDialog.Password;
                mapFile = mapDialog.MapFile;
                snmpWalkFiles = mapDialog.SnmpWalkFiles;
            }

            if (string.IsNullOrEmpty(mapFile))
            {
                Log.Error("No map file to load");
                return;
            }

            try
            {
                if (!File.Exists(mapFile))
                {
                    Log.Error(string.Format("Failed to load source map '{0}'", mapFile));
                    return;
                }

                // The copy keeps the map's file name in the startup folder. If the source already
                // is that file, the copy gets a random name with the same extension, so the source
                // is never deleted or altered. For example, with startup folder C:\App and map
                // C:\App\site.sntm, the copy gets a random name ending in .sntm.
                var workingCopyMap = Path.Combine(System.Windows.Forms.Application.StartupPath, Path.GetFileName(mapFile));
                if (string.Equals(Path.GetFullPath(workingCopyMap), Path.GetFullPath(mapFile), StringComparison.OrdinalIgnoreCase))
                {
                    workingCopyMap = Path.Combine(System.Windows.Forms.Application.StartupPath, Path.GetRandomFileName() + Path.GetExtension(mapFile));
                }
                // File.Copy without overwrite fails when the target exists, so any leftover file
                // of that name is removed first.
                if (File.Exists(workingCopyMap))
                {
                    File.Delete(workingCopyMap);
                }

                File.Copy(mapFile, workingCopyMap);

                var workingCopySnmpWalks = new List<string>();                

                foreach (var snmpWalk in snmpWalkFiles)
                {
                    // Blank entries and paths that no longer exist are skipped without logging.
                    if (string.IsNullOrWhiteSpace(snmpWalk) || !File.Exists(snmpWalk)) continue;
                    var workingCopySnmpWalk = Path.Combine(System.Windows.Forms.Application.StartupPath, Path.GetFileName(snmpWalk));
                    if (string.Equals(Path.GetFullPath(workingCopySnmpWalk), Path.GetFullPath(snmpWalk), StringComparison.OrdinalIgnoreCase))
                    {
                        // Already in the startup folder: zipped in place, never deleted.
                        AddFileToZip(snmpWalk, Path.Combine(_outputSnmpWalksPath, Path.GetFileName(snmpWalk)), zipStream);
                        continue;
                    }
                    workingCopySnmpWalks.Add(workingCopySnmpWalk);

                    if (File.Exists(workingCopySnmpWalk))
                    {
                        File.Delete(workingCopySnmpWalk);
                    }

                    File.Copy(snmpWalk, workingCopySnmpWalk);
                }                

                // A wrong password is logged at Info level, and the map copy is still zipped as it
                // stands. Any other failure leaves the map copy out of the zip.
                var includeMap = true;
                try
                {
                    // The lambda returns the password from the dialog, and DropSecureData calls it
                    // each time it opens or checks the file.
                    DropSecureData(workingCopyMap, () => password);
                    Log.Info("Map is successfully decrypted and all credentials are deleted");
                }
                catch (Exception ex)
                {
                    // The password is rechecked against the source map, which DropSecureData never
                    // modifies.
                    includeMap = !SQLiteConnectionProvider.ValidatePassword(mapFile, password);
                    if (includeMap)
                    {
                        Log.Info(string.Format("Failed to load credentials for map '{0}'", mapFile));
                    }
                    else
                    {
                        Log.Error(string.Format("Failed to remove credentials from map '{0}'", mapFile), ex);
                    }
                }

                // Copies are deleted in finally even when zipping throws. Errors while deleting
                // are swallowed.
                try
                {
                    if (includeMap)
                    {
                        AddFileToZip(workingCopyMap, Path.Combine(_outputPath, Path.GetFileName(mapFile)), zipStream);
                    }
                    foreach (var file in workingCopySnmpWalks)
                    {
                        AddFileToZip(file, Path.Combine(_outputSnmpWalksPath, Path.GetFileName(file)), zipStream);
                    }
                }
                finally
                {
                    try
                    {
                        File.Delete(workingCopyMap);
                        foreach (var file in workingCopySnmpWalks)
                        {
                            File.Delete(file);
                        } 
                    }
                    catch
                    {
                    }                    
                }                
            }
            catch (Exception ex)
            {
                // Catches failures in any step that copies or checks files; the log records the
                // source map path, not the copy.
                Log.Error(string.Format("Failed to gather map file '{0}'", mapFile), ex);
            }
        }

        /// <summary>
        /// Works in place on the given file and throws before changing anything when the password
        /// does not validate. Map data and discovery history are read while the original password
        /// opens the file. They are written back only after the password is set to empty and the
        /// credentials are cleared.
        /// </summary>
        public static void DropSecureData(string mapFile, Func<string> getPassword)
        {
            // check password
            if (!SQLiteConnectionProvider.ValidatePassword(mapFile, getPassword()))
            {
                throw new Exception("Password is not valid for the map");
            }

            List<MapData> mapDataBackups;
            List<DiscoveryHistory> discoveryHistoryBackup;

            using (var provider = new SQLiteConnectionProvider(mapFile, null, getPassword))
            {
                mapDataBackups = MakeMapDataBackup(provider);
                discoveryHistoryBackup = MakeDiscoveryHistoryBackup(provider);

                provider.OpenConnection.Close();

                // decrypt map file
                provider.ChangePassword(() => string.Empty);
            }

            // The file now opens with an empty password, because ChangePassword has just set it.
            using (var provider = new SQLiteConnectionProvider(mapFile, null, () => string.Empty))
            {
                var storage = new DefaultStorage(provider);
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(storage);

                var builder = new CredentialsManagerBuilder();
                var credentialsManager = builder.Build(factory);
                // Only these three credential types are cleared; other kinds stored in the map are
                // left as they are.
                credentialsManager.ClearCredentials<Orion.Core.Models.Credentials.SnmpCredentialsV2>();
                credentialsManager.ClearCredentials<Orion.Core.Models.Credentials.SnmpCredentialsV3>();
                credentialsManager.ClearCredentials<UsernameCredentials>();

                foreach (var mapData in mapDataBackups)
                {
                    RestoreMapData(provider, mapData);
                }

                // Deletes all discovery history before inserting the backup, so rows are replaced
                // rather than duplicated.
                RestoreDiscoveryHistory(provider, discoveryHistoryBackup);

                AdjustJobProfile(provider);
            }
        }

        /// <summary>
        /// Keeps only the first stored job profile. Clear removes all profiles, and only that one
        /// is stored again. With no profiles the map is left unchanged.
        /// </summary>
        private static void AdjustJobProfile(ConnectionProviderBase connection)
        {
            var storage = new DefaultStorage(connection);
            var factory = new DirectDataAccessorsFactory();
            factory.Initialize(storage);

            var accessor = factory.GetDataAccessor<IJobProfileDataAccessor>();
            var job = accessor.GetProfiles().FirstOrDefault();
            if (job == null)
            {
                return;
            }

            // need to delete history about last job execution
            job.LatestJobResult = null;

            // Round-trips the job configuration through XML, emptying its valid credential list
            // and its VIM selected credentials before storing it back.
            var config = SerializationHelper.FromXmlString<FullTopologyJobConfiguration>(job.SerializedJobConfig);
            config.DiscoveryPhaseConfiguration.ValidCredentials.Clear();
            config.DiscoveryPhaseConfiguration.VIMConfiguration.SelectedCredentials.Clear();

            job.SerializedJobConfig = SerializationHelper.ToXmlString(config);

            accessor.Clear();
            accessor.StoreProfiles(new List<JobProfile> {job});
        }

        private static List<MapData> MakeMapDataBackup(SQLiteConnectionProvider connectionProvider)
        {
            var dal = new MapDataDAL(connectionProvider);
            return dal.LoadAllMapData(false);
        }

        private static List<DiscoveryHistory> MakeDiscoveryHistoryBackup(SQLiteConnectionProvider connectionProvider)
        {
            var storage = new DefaultStorage(connectionProvider);
            var factory = new DirectDataAccessorsFactory();
            factory.Initialize(storage);

            var accessor = factory.GetDataAccessor<IDiscoveryHistoryDataAccessor>();
            return accessor.GetAllDiscoveryHistory(true);
        }

        private static void RestoreMapData(SQLiteConnectionProvider connectionProvider, MapData backup)
        {
            var dal = new MapDataDAL(connectionProvider);
            dal.StoreMapData(backup);
        }

        private static void RestoreDiscoveryHistory(SQLiteConnectionProvider connectionProvider, List<DiscoveryHistory> backup)
        {
            var storage = new DefaultStorage(connectionProvider);
            var factory = new DirectDataAccessorsFactory();
            factory.Initialize(storage);

            var accessor = factory.GetDataAccessor<IDiscoveryHistoryDataAccessor>();
            accessor.DeleteDiscoveryHistory();
            accessor.InsertMany(backup);
        }
    }
}
