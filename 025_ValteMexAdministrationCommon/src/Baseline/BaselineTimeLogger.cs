/*
 * Collects timed milestone messages for an installation run. Start and Pause drive one stopwatch.
 * LogEvent formats a message, adding the elapsed whole seconds only while the stopwatch runs, then
 * keeps it in a list, writes it to the debug log and sends it through the oipHandler. End logs a
 * final milestone and writes the kept messages to a timestamped file, but only when the
 * LogBaselineTime option is on. It then clears both the stopwatch and the list so the instance can
 * time another run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Options;
using SystemInterface.IO;
using SystemFile = System.IO.File;

namespace ValteMex.Administration.Common.Baseline
{
    public class BaselineTimeLogger : IBaselineTimeLogger
    {
        private readonly IOptions options;
        private readonly ILogger logger;
        private readonly IOipHandler oipHandler;
        private readonly IFile file;
        private readonly IDirectoryInfoFactory directoryInfoFactory;
        /// <summary>
        /// Accumulates time across Start and Pause cycles, because Pause stops the stopwatch
        /// without zeroing it and the next Start continues from the total so far.
        /// </summary>
        private readonly Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// Messages stay in memory until End writes them out or Reset clears them.
        /// </summary>
        private readonly List<string> logs = new List<string>();

        public BaselineTimeLogger(
            IOptions options,
            Func<Type, ILogger> loggerFactory,
            IOipHandler oipHandler,
            IFile file,
            IDirectoryInfoFactory directoryInfoFactory)
        {
            Require.NotNull(options, nameof(options));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(file, nameof(file));
            Require.NotNull(directoryInfoFactory, nameof(directoryInfoFactory));

            this.options = options;
            this.oipHandler = oipHandler;
            this.file = file;
            this.directoryInfoFactory = directoryInfoFactory;

            // The logger is created for the runtime type, so a subclass logs under its own type.
            logger = loggerFactory(GetType());
        }

        public void Start()
        {
            // Calling Start while timing is already running changes nothing, and time keeps
            // accumulating from the first Start.
            if (!stopwatch.IsRunning)
            {
                stopwatch.Start();
            }
        }

        public void Pause()
        {
            // After Pause, LogEvent writes messages without the time part until Start is called
            // again.
            stopwatch.Stop();
        }

        public void End()
        {
            // The final milestone is logged before the write so that it lands in the file, and it
            // is still sent to the oipHandler when file logging is off.
            LogEvent("Installation ends");
            if (options.LogBaselineTime)
            {
                // If WriteAllLines throws, the exception propagates and the Reset below does not
                // run, so the messages stay in the list.
                file.WriteAllLines(GetLogFilePath(), logs.ToArray());
            }

            Reset();
        }

        public void Reset()
        {
            // Reset stops the stopwatch and zeroes it, so the next run starts from zero and
            // untimed until Start.
            stopwatch.Reset();
            logs.Clear();
        }

        public void LogEvent(string eventName)
        {
            // Integer division truncates to whole seconds, so 2999 ms is reported as 2. The time
            // part is included only while the stopwatch is running.
            var message = stopwatch.IsRunning
                ? $"{OipStrings.FalconBaselineName} [time in seconds]: {eventName}. Time: {stopwatch.ElapsedMilliseconds / 1000}"
                : $"{OipStrings.FalconBaselineName}: {eventName}.";
            logs.Add(message);
            logger.Debug(message);
            // Every event, timed or not, is sent through the oipHandler as well as kept in the
            // list and written to the debug log.
            oipHandler.SendEvent(OipStrings.FalconBaselineName, message, true, false);
        }

        private string GetLogFilePath()
        {
            // The base folder is the common application data folder with ValteMex, Logs and
            // Installer subfolders beneath it.
            var folderPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "ValteMex",
                "Logs",
                "Installer");

            var dinamicSubfolders = folderPath;

            // Orders subfolders by creation time, not by last write time, and takes the newest
            // one. With no subfolders, the base folder itself is used.
            var lastEditedDir = directoryInfoFactory.Create(folderPath).GetDirectories()
                .OrderByDescending(x => x.CreationTime).FirstOrDefault();
            if (lastEditedDir != null)
            {
                dinamicSubfolders = lastEditedDir.FullName;
            }

            // The name is built from the local time as day, month, year, then 24-hour hours,
            // minutes and seconds. Two End calls within the same second therefore produce the same
            // file name.
            return Path.Combine(
                dinamicSubfolders,
                $"{DateTime.Now.ToString("ddMMyyyy_HHmmss")}_BaselineLog.txt");
        }
    }
}
