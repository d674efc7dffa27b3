using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DiscoveryNetwork;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.NTM.Client.Helpers
{
    /// <summary>
    /// The discovery profile (job profile) each map file keeps: read, saved with the wizard's
    /// settings, and its schedule read back as the wizard's frequency.
    /// </summary>
    public static class DiscoveryProfileHelper
    {
        /// <summary>
        /// The map's first job profile, or null when the map has none or there is no map.
        /// </summary>
        public static JobProfile GetProfile(string mapPath)
        {
            if (string.IsNullOrEmpty(mapPath) || !File.Exists(mapPath))
            {
                return null;
            }
            return Read(mapPath, factory => factory.GetDataAccessor<IJobProfileDataAccessor>().GetProfiles().FirstOrDefault());
        }

        /// <summary>
        /// The server the map's results are exported to, or null when none is stored.
        /// </summary>
        public static COREConnectionDetails GetCoreServerConnectionDetails(string mapPath)
        {
            if (string.IsNullOrEmpty(mapPath) || !File.Exists(mapPath))
            {
                return null;
            }
            return Read(mapPath, factory => factory.GetDataAccessor<ICOREConnectionDetailsDataAccessor>().GetConnectionDetails().FirstOrDefault());
        }

        /// <summary>
        /// The wizard's frequency of a stored schedule: the cron expressions the scheduling scene
        /// writes ("m h * * *", "m h * * dow", "m h dom * *") read as daily, weekly and monthly;
        /// with no cron expression a non-zero interval is a custom frequency and none runs once.
        /// </summary>
        public static Frequency ConvertCronExpToFrequency(string cronExpression, TimeSpan frequency)
        {
            if (!string.IsNullOrWhiteSpace(cronExpression))
            {
                var fields = cronExpression.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length >= 5 && fields[4] != "*")
                {
                    return Frequency.Weekly;
                }
                if (fields.Length >= 3 && fields[2] != "*")
                {
                    return Frequency.Monthly;
                }
                return Frequency.Daily;
            }
            return frequency > TimeSpan.Zero ? Frequency.Custom : Frequency.Once;
        }

        /// <summary>
        /// A free path for a new map: "Site.ext" becomes "Site (1).ext", "Site (2).ext", ... while
        /// the path is taken.
        /// </summary>
        public static string ModifyMapPathIfNeeded(string mapPath)
        {
            var folder = Path.GetDirectoryName(mapPath) ?? string.Empty;
            var name = Path.GetFileNameWithoutExtension(mapPath);
            var extension = Path.GetExtension(mapPath);
            var candidate = mapPath;
            for (var i = 1; File.Exists(candidate); i++)
            {
                candidate = Path.Combine(folder, $"{name} ({i}){extension}");
            }
            return candidate;
        }

        /// <summary>
        /// Stores the wizard's settings as the profile of a map; with no map path a new map file
        /// named after the profile is made in the map storage folder and its path handed back.
        /// </summary>
        public static void SaveDiscoveryProfile(Guid jobId, DiscoverySettingsWizardAdapter settings, string serializedJobConfig, ref string mapPath)
        {
            if (string.IsNullOrEmpty(mapPath))
            {
                mapPath = settings.ClientMapPath;
            }
            if (string.IsNullOrEmpty(mapPath))
            {
                var folder = string.Format(ConfigurationManager.AppSettings["MapfilesStorage"] ?? "{0}",
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                Directory.CreateDirectory(folder);
                var name = string.IsNullOrEmpty(settings.JobConfiguration?.Name) ? jobId.ToString() : settings.JobConfiguration.Name;
                mapPath = ModifyMapPathIfNeeded(Path.Combine(folder, name + DataSettings.MapFileExtension));
            }

            var profile = new JobProfile { Id = jobId };
            Fill(profile, settings, serializedJobConfig);
            var path = mapPath;
            using (var provider = new SQLiteConnectionProvider(path, ConfigurationManager.AppSettings["DBScriptLocation"], () => CredentialsCache.Instance.GetMapPassword(path)))
            {
                // A new profile's map is created with the map schema first.
                if (!File.Exists(path))
                {
                    provider.CreateTargetDatabase();
                }
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));
                factory.GetDataAccessor<IJobProfileDataAccessor>().StoreProfiles(new List<JobProfile> { profile });
                if (settings.COREConnection != null)
                {
                    factory.GetDataAccessor<ICOREConnectionDetailsDataAccessor>().StoreConnectionDetails(settings.COREConnection);
                }
            }
        }

        /// <summary>
        /// Replaces the stored profile of the map with the wizard's settings; both out values are
        /// the profile as it stood before (null when the map had none).
        /// </summary>
        public static void UpdateDiscoveryProfile(Guid jobId, DiscoverySettingsWizardAdapter settings, string serializedJobConfig, string mapPath, out JobProfile prevProfile, out JobProfile currProfile)
        {
            prevProfile = currProfile = GetProfile(mapPath);
            var profile = new JobProfile { Id = jobId, LatestJobResult = prevProfile?.LatestJobResult };
            Fill(profile, settings, serializedJobConfig);
            using (var provider = new SQLiteConnectionProvider(mapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapPath)))
            {
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));
                factory.GetDataAccessor<IJobProfileDataAccessor>().StoreProfiles(new List<JobProfile> { profile });
            }
        }

        /// <summary>
        /// Copies the given credentials into the map's own credential store.
        /// </summary>
        public static void SyncMapCredentials(IEnumerable<Credential> credentials, ConnectionProviderBase provider)
        {
            var factory = new DirectDataAccessorsFactory();
            factory.Initialize(new DefaultStorage(provider));
            new CredentialsManagerBuilder().Build(factory).StoreCredentials(credentials.ToList());
        }

        private static void Fill(JobProfile profile, DiscoverySettingsWizardAdapter settings, string serializedJobConfig)
        {
            profile.Name = settings.JobConfiguration?.Name;
            profile.SerializedJobConfig = serializedJobConfig;
            profile.Frequency = settings.FrequencyTime;
            profile.CronExpresssion = settings.CronExpression;
            profile.DateModified = DateTime.Now;
            profile.StartDate = settings.StartDate;
            profile.DiscoverySavingMode = (DiscoverySavingMode)(settings.JobConfiguration?.DiscoverySavingMode ?? 0);
        }

        private static T Read<T>(string mapPath, Func<DirectDataAccessorsFactory, T> read)
        {
            using (var provider = new SQLiteConnectionProvider(mapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapPath)))
            {
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));
                return read(factory);
            }
        }
    }
}
