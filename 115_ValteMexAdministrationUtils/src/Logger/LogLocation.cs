/*
 * Moves the client's rolling file log into a new timestamped folder under common application data.
 * It finds the named log4net FileAppender, creates the target folder and copies the current log
 * file there. It then points the appender at the copy and reactivates it. Environment, clock,
 * directory and file access go through the injected interfaces.
 */
using System;
using System.Globalization;
using System.Linq;
using log4net;
using log4net.Appender;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using SystemInterface;
using SystemInterface.IO;

namespace ValteMex.Administration.Utils.Logger
{
    public class LogLocation : ILogLocation
    {
        private readonly IEnvironment environment;
        private readonly IDateTime dateTime;
        private readonly IDirectory directory;
        private readonly IFile file;
        private readonly ILogger logger;

        public LogLocation(IEnvironment environment, IDateTime dateTime, IDirectory directory, IFile file, ILoggerFactory loggerFactory)
        {
            Require.NotNull(environment, nameof(environment));
            Require.NotNull(dateTime, nameof(dateTime));
            Require.NotNull(directory, nameof(directory));
            Require.NotNull(file, nameof(file));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.environment = environment;
            this.dateTime = dateTime;
            this.directory = directory;
            this.file = file;
            this.logger = loggerFactory.Create(this);
        }

        /// <summary>
        /// Destination is
        /// CommonApplicationData\ValtemexUninstallLog\&lt;timestamp&gt;\AdministrationService.Client.log,
        /// e.g. 2024-01-05_13-07-09 from an invariant-culture timestamp, so each run gets its own
        /// folder.
        /// </summary>
        public void MoveToUninstallLogLocation()
        {
            string projdataDir = this.environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string dateFolderName = this.dateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss", CultureInfo.InvariantCulture);
            // The path is built by plain concatenation, so the folder returned by GetFolderPath
            // must not end in a backslash or the result would contain a doubled one.
            string newLogPath = projdataDir + @"\ValtemexUninstallLog\" + dateFolderName + @"\AdministrationService.Client.log";

            this.MoveLogLocationTo(Constants.AdministrationClient_RollingLogFileAppender, newLogPath);
        }

        private void MoveLogLocationTo(string appenderName, string logPath)
        {
            FileAppender appender = this.GetLogAppender(appenderName);

            // When the appender is absent or its lookup threw, no folder is created, nothing is
            // copied and logging continues to the old file.
            if (appender == null)
            {
                return;
            }

            // GetDirectoryName drops the file name, leaving the
            // ...\ValtemexUninstallLog\<timestamp> folder that must exist before the copy.
            var newLogDirectory = global::System.IO.Path.GetDirectoryName(logPath);

            this.logger.Info("New log directory: " + newLogDirectory);

            this.directory.CreateDirectory(newLogDirectory);

            this.logger.Info($"Will move logs from file {appender.File} to {logPath}");

            // The copy happens before the appender is repointed, so the new file starts with
            // everything logged so far, and the old file is left where it was.
            this.file.Copy(appender.File, logPath);

            appender.File = logPath;
            // Assigning File alone does not switch files; ActivateOptions makes the appender close
            // its current file and open logPath, so later events are written to the new location.
            appender.ActivateOptions();
        }


        private FileAppender GetLogAppender(string appenderName)
        {
            try
            {
                // Appender names are compared with case-sensitive Equals, and the first matching
                // file appender wins; any exception is logged below and turned into a null result.
                return log4net.LogManager.GetRepository().GetAppenders().OfType<FileAppender>()
                    .FirstOrDefault(appender => appender.Name.Equals(appenderName));
            }
            catch (Exception e)
            {
                this.logger.ErrorFormat("Error while retrieving location of log appender: {0}. Ex={1}", appenderName, e);
            }

            return null;
        }
    }
}
