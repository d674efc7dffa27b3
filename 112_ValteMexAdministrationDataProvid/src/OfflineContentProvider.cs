/*
 * Reads the offline bundle summary listing package names and versions, and caches it as a set of
 * PackageReference. The summary is read from SubInstallersPath only while the cache is empty, and
 * a copy of the file is first placed beside the client log. Failures are logged and whatever has
 * been collected so far is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;
using SystemInterface.IO;
using ValteMex.ReleaseManagement.Model;


namespace ValteMex.Administration.DataProviders
{
    public class OfflineContentProvider : IOfflineContentProvider
    {
        private readonly IOptions options;
        private readonly IFile file;
        /// <summary>
        /// Equality uses PackageReferenceComparer, so a repeated entry in the summary is stored
        /// once. The set itself is returned to callers, so their changes alter the cache.
        /// </summary>
        private readonly HashSet<PackageReference> contentOfOffline;
        private readonly ILogger logger;
        public const string OfflineContentFileName = "OfflineContent.dat";
        public const string OfflineContentLogFileName = "OfflineContent.log.dat";

        public OfflineContentProvider(IOptions options, IFile file, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(options, nameof(options));
            Require.NotNull(file, nameof(file));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.logger = loggerFactory(GetType());
            this.options = options;
            this.file = file;
            this.contentOfOffline = new HashSet<PackageReference>(PackageReferenceComparer.Instance);
        }

        public HashSet<PackageReference> GetContent()
        {
            //OfflineContent.dat is unavailable on normal environment. The cache always should be empty
            if (contentOfOffline.Any() || options.SubInstallersPath.IsNullOrEmpty())
            {
                return contentOfOffline;
            }

            try
            {
                var fullPath = Path.Combine(options.SubInstallersPath, OfflineContentFileName);
                try
                {
                    // A failed log copy is logged and does not stop the summary from being read.
                    CopyOfflineContentToLog(fullPath);
                }
                catch (Exception copyException)
                {
                    logger.Error("Could not copy Offline Bundle Summary to log location", copyException);
                }
                logger.Debug($"Starting Reading summary file from {fullPath}");
                // Each line is expected as name:version. For example, "Core:2.1.0" becomes
                // PackageReference("Core", 2.1.0), and any text after a second colon is ignored.
                var fileNames = file.ReadAllLines(fullPath);
                foreach (var cell in fileNames)
                {
                    var parts = cell.Split(':');
                    // A line without a colon or with a bad version throws into the outer catch.
                    // Entries added before it stay cached, so later calls return that partial set.
                    contentOfOffline.Add(new PackageReference(parts[0], new Version(parts[1])));
                }
                return contentOfOffline;
            }
            catch (Exception e)
            {
                logger.Error("Could not read content of Offline Bundle Summary", e);
                return contentOfOffline;
            }
        }
        private void CopyOfflineContentToLog(string sourceFilePath)
        {
            var destinationFilePath = Path.Combine(logger.GetLogFileLocation(Constants.AdministrationClient_RollingLogFileAppender), OfflineContentLogFileName);
            // The copy is made only when the log copy does not already exist, so the first copy is
            // kept.
            if (!file.Exists(destinationFilePath))
            {
                logger.Debug("Copying OfflineContent.dat to log location");
                file.Copy(sourceFilePath, destinationFilePath);
            }
        }
    }
}
