/*
 * Runs msiexec silently to install an MSI, writing a verbose log to a path from the log file path
 * provider. The process comes from IProcessProvider, gets its start info, is started and is waited
 * on for up to 60 seconds. A timeout kills the process and a non-zero exit code fails the call;
 * both throw InstallException.
 */
using System.Diagnostics;
using System.Threading;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.Executors;
using ValteMex.Administration.Updater.Exceptions;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.System;
using Require = ValteMex.Administration.Contract.Utils.Require;

namespace ValteMex.Administration.Updater
{
    public class SwaMsiInstaller : ISwaMsiInstaller
    {
        private const string MsiExeName = "msiexec";

        private readonly ILogFilePathProvider logFilePathProvider;
        private readonly ILogger logger;
        private readonly IProcessProvider processProvider;

        public SwaMsiInstaller(ILogFilePathProvider logFilePathProvider, ILoggerFactory loggerFactory, IProcessProvider processProvider)
        {
            Require.NotNull(logFilePathProvider, "logFilePathProvider");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(processProvider, "processProvider");

            this.logFilePathProvider = logFilePathProvider;
            this.processProvider = processProvider;
            logger = loggerFactory.Create(this);
        }
        
        /// <summary>
        /// The call blocks for up to 60 seconds in the normal case. A timeout adds up to 10 more
        /// seconds after the kill, and exit code 1618 adds a 15-second sleep.
        /// </summary>
        public void Install(string swaMsiPath)
        {
            var msiProcess = CreateMsiProcess(swaMsiPath);
            logger.Info("Starting SWA msi installer. Running: " + msiProcess.StartInfo.FileName + " " + msiProcess.StartInfo.Arguments);

            msiProcess.Start();

            logger.Info("SWA installer process started");
            if (!msiProcess.WaitForExit(60000))
            {
                logger.Debug("SWA installer process didn't finished in timely fashion. Killing the process.");
                msiProcess.Kill();
                // The result of this second wait is ignored; the exception is thrown whether or
                // not the killed process has exited.
                msiProcess.WaitForExit(10000);
                throw new InstallException("Failed to install SWA in timely fashion.");
            }
            if (msiProcess.ExitCode != 0)
            {
                // 1618 is the Windows Installer code for another installation already in progress.
                // Sleeping before the throw delays the caller's next retry, but this attempt still
                // fails.
                if (msiProcess.ExitCode == 1618)
                {
                    logger.Debug("SWA installation fails.Another installation is already in progress. Waiting 15sec before next try.");
                    Thread.Sleep(15000);
                }
                throw new InstallException(string.Format("SWA msi installer has exited with code: {0}", msiProcess.ExitCode));
            }

            logger.Info("SWA installer process finished");
        }

        private IProcess CreateMsiProcess(string msiPath)
        {
            IProcess msiProcess = processProvider.CreateProcess();
            msiProcess.StartInfo = GetStartInfo(msiPath);

            return msiProcess;
        }

        private ProcessStartInfo GetStartInfo(string msiPath)
        {
            string arguments = GetMsiExecArguments(msiPath);
            // With UseShellExecute false, msiexec is started directly as an executable, and
            // CreateNoWindow keeps it from opening a window.
            var startInfo = new ProcessStartInfo
                {
                    FileName = MsiExeName,
                    Arguments = arguments,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true,
                    UseShellExecute = false
                };
            return startInfo;
        }

        private string GetMsiExecArguments(string msiPath)
        {
            var logPath = logFilePathProvider.GetPath(logger, msiPath);
            return "/i \"" + msiPath + "\" /quiet /L*V \"" + logPath + "\"";
        }
    }
}
