/*
 * Collects the database updates that lie between two versions and runs them in order. The
 * constructor checks its arguments and at once calls InitializeUpdates. That method scans a
 * scripts root for subfolders named as versions, keeps those above fromVersion and up to
 * toVersion, and has UpdatesFactory build updates from each kept folder's Update.cfg.
 * ExecuteUpdates runs the collected list in order, so every update is built before any of them
 * runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Common.UpdateScheme;

namespace ValteMex.NTM.Data.DataBaseUpdater
{
    public class DefaultDataBaseUpdatePackage : IUpdatePackage
    {
        private readonly Version fromVersion;
        private readonly Version toVersion;
        private readonly ConnectionProviderBase connectionProvider;

        public List<IUpdate> Updates { get; set; }

        private void InitializeUpdates()
        {
            // The root comes from the ScriptsRootLocation setting, falling back to a Scripts
            // folder under the application base directory. A missing root throws before the try,
            // so that MapUpdateException is not wrapped.
            string path = ConfigReader.ReadConfiguration<string>("ScriptsRootLocation", s => s, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scripts"));
            if (!Directory.Exists(path))
                throw new MapUpdateException("No Scripts directory");

            try
            {
                Updates = new List<IUpdate>();

                var scriptsDirectory = new DirectoryInfo(path);
                // Folders are returned in ascending version order.
                var directories = FilterDirectories(scriptsDirectory);

                var factory = new UpdatesFactory(connectionProvider);

                foreach (var directory in directories)
                {
                    string cfgFileName = Path.Combine(directory.FullName, "Update.cfg");

                    // A version folder without Update.cfg contributes no updates.
                    if (File.Exists(cfgFileName))
                        Updates.AddRange(factory.CreateUpdatesFromCfg(cfgFileName));
                }
            }
            catch (Exception exception)
            {
                // Any failure while building updates, including XML or file errors from
                // UpdatesFactory, surfaces as MapUpdateException with the cause as its inner
                // exception.
                throw new MapUpdateException("Failed to initialize updates. See inner exception", exception);
            }
        }

        private List<DirectoryInfo> FilterDirectories(DirectoryInfo baseDirectory)
        {
            var dirs = baseDirectory.GetDirectories();

            var result = new List<DirectoryInfo>();
            foreach (var directoryInfo in dirs)
            {
                Version dirVersion;
                try
                {
                    dirVersion = new Version(directoryInfo.Name);
                }
                catch
                {
                    continue;
                }

                // The range is open below and closed above. From 1.0 to 1.2, folders 1.0, 1.1, 1.2
                // and notes yield 1.1 and 1.2; notes fails to parse and was skipped above.
                if (dirVersion > fromVersion && dirVersion <= toVersion)
                    result.Add(directoryInfo);
            }
            // Sorting compares Version values, not names, so 1.10 comes after 1.9.
            result.Sort((a, b) => new Version(a.Name).CompareTo(new Version(b.Name)));
            return result;
        }

        public DefaultDataBaseUpdatePackage(ConnectionProviderBase connectionProvider, Version fromVersion, Version toVersion)
        {
            if (connectionProvider == null)
                throw new ArgumentNullException("connectionProvider");

            if (fromVersion == null || toVersion == null)
                throw new ArgumentNullException("fromVersion or toVersion");

            if (fromVersion >= toVersion)
                throw new ArgumentException("From version is the same or bigger than to version");

            this.fromVersion = fromVersion;
            this.toVersion = toVersion;
            this.connectionProvider = connectionProvider;

            InitializeUpdates();
        }

        public void ExecuteUpdates()
        {
            // An exception from one update stops the loop, and later updates do not run.
            foreach (var update in Updates)
            {
                update.Execute();
            }
        }
    }
}
