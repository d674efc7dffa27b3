/*
 * Chooses the log file path for an installer run. It uses the rolling appender's folder, falling
 * back to Settings.InstallerLogFolder, creates that folder if it is missing, and names the file
 * after the installer. An existing file with that name is first passed to the log roller.
 */
using System.IO;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    public class LogFilePathProvider : ILogFilePathProvider
    {
        private readonly ILogRoller logRoller;

        public LogFilePathProvider(ILogRoller logRoller)
        {
            Require.NotNull(logRoller, nameof(logRoller));

            this.logRoller = logRoller;
        }

        public string GetPath(ILogger log, string installerPath)
        {
            var logDirectory = log.GetLogFileLocation(Constants.AdministrationClient_RollingLogFileAppender);

            if (string.IsNullOrEmpty(logDirectory))
            {
                logDirectory = Settings.InstallerLogFolder;
            }

            if (!Directory.Exists(logDirectory))
            {
                Directory.CreateDirectory(logDirectory);
            }

            // Example: installerPath "C:\Setup\Agent.msi" gives "Agent.msi.log" in the chosen log
            // folder.
            var logFileName = $"{Path.GetFileName(installerPath)}.log";
            var logFilePath = Path.Combine(logDirectory, logFileName);
            if (File.Exists(logFilePath))
            {
                log.InfoFormat("Logfile {0} already exists", logFilePath);
                logRoller.RollFilenames(logDirectory, logFileName, 10);
            }

            return logFilePath;
        }
    }
}
