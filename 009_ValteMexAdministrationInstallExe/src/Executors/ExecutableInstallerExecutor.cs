/*
 * Runs the downloaded installer executable of an item after its checksum is verified, and reports
 * start, failure and abort through the message notifier. Execute resolves the local file path and
 * checks the checksum; DoInstallExe then builds a hidden process with substituted arguments. The
 * Execute(Process) overload waits for the process, stores its exit code and writes the captured
 * standard output to a log file. A checksum mismatch, an exception while running or a non-zero
 * exit code is sent as an execution-failed message rather than an observable error, and Abort
 * kills the process held in a shared field.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.Utils.Extensions;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.Common.OIP;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    internal class ExecutableInstallerExecutor : ExecutorBase
    {
        #region Properties and indexers

        /// <summary>
        /// Holds the exit code of the last run; it stays 0 when the checksum check fails or the
        /// process succeeds.
        /// </summary>
        public int ExitCode { get; private set; }

        #endregion

        #region Fields

        private readonly ILogger log;

        private readonly IScheduler rxScheduler;

        private readonly IInstallMessageNotifierFactory messageNotifierFactory;

        private readonly IInstallerVariablesStore installerVariablesStore;

        private readonly IInstallerPathsProvider installerPathsProvider;

        private readonly IOipTimer overallInstallTimer;

        private readonly IChecksumVerifier checksumVerifier;

        private readonly ILogFilePathProvider logFilePathProvider;

        /// <summary>
        /// Holds the running process for Abort; it is set only inside DoInstallExe and set back to
        /// null after the process is disposed.
        /// </summary>
        private Process process;

        /// <summary>
        /// Set at the start of each subscription; both the checksum check and the process start
        /// read it.
        /// </summary>
        private string localFilePath;

        #endregion

        #region Ctor(s)

        public ExecutableInstallerExecutor(InstallChainItem item, ITranslator translator,
            IInstallerVariablesStore installerVariablesStore, Func<Type, ILogger> loggerFactory, IScheduler rxScheduler, IInstallMessageNotifierFactory messageNotifierFactory,
            IInstallerPathsProvider installerPathsProvider, IOipTimerFactory oipTimerFactory, IChecksumVerifier checksumVerifier, ILogFilePathProvider logFilePathProvider)
            : base(translator, item)
        {
            Require.NotNull(item, "item");
            Require.NotNull(translator, "translator");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(rxScheduler, "rxScheduler");
            Require.NotNull(messageNotifierFactory, "messageNotifierFactory");
            Require.NotNull(installerVariablesStore, "installerVariablesStore");
            Require.NotNull(installerPathsProvider, "installerPathsProvider");
            Require.NotNull(oipTimerFactory, "oipTimerFactory");
            Require.NotNull(checksumVerifier, "checksumVerifier");
            Require.NotNull(logFilePathProvider, "logFilePathProvider");

            ExitCode = 0;   // default exit code

            this.rxScheduler = rxScheduler;
            this.messageNotifierFactory = messageNotifierFactory;
            this.installerVariablesStore = installerVariablesStore;
            this.installerPathsProvider = installerPathsProvider;
            this.checksumVerifier = checksumVerifier;
            this.logFilePathProvider = logFilePathProvider;
            log = loggerFactory(GetType());
            this.overallInstallTimer = oipTimerFactory.Create();
        }

        #endregion

        #region Overrides of ExecutorBase

        /// <summary>
        /// Depends on Execute having set localFilePath first.
        /// </summary>
        private bool IsInstallerChecksumValid()
        {
            var expectedChecksum = Item.InstallerChecksum;
            var filePath = localFilePath;
            return checksumVerifier.IsChecksumCorrect(filePath, expectedChecksum);
        }

        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable.Create<InstallExecutorMessage>(observer =>
            {
                messageNotifier = messageNotifierFactory.CreateNotifier(InstallExecutorType.ExeExecutor, observer);
                localFilePath = installerPathsProvider.TransformToLocalInstallersPath(Item.ToDownloadResource());
                // Skip installation when Installer checksum validation failed
                if (this.IsInstallerChecksumValid())
                {
                    log.Debug(string.Format("Checksum verification succeed for product {0}, file: '{1}'. The execution continues.", Item.ProductName, localFilePath));
                    DoInstallExe();
                }
                else
                {
                    log.Warn(string.Format("Checksum verification failed for product {0}, file: '{1}'. The execution will fail. Re-try needed.", Item.ProductName, localFilePath));

                    // The exit code reported here is whatever ExitCode holds already, because no
                    // process has run yet.
                    this.messageNotifier.SendExectutionFailedMessage(localFilePath, this.ExitCode);
                }

                // Completes after either branch, so a checksum failure reaches subscribers only as
                // the failure message.
                observer.OnCompleted();

                return Disposable.Create(() => log.Debug("Service Manager executor has unsubscribed"));
            }).SubscribeOn(rxScheduler).Publish();
        }

        /// <summary>
        /// If Kill throws, for example because the process has already exited, the error is only
        /// logged. The finally block sends the abort message in every case once a process exists.
        /// </summary>
        public override void Abort()
        {
            if (process == null)
            {
                return;
            }

            try
            {
                process.Kill();
            }
            catch (Exception ex)
            {
                log.Error("ExecutableInstallerExecutor.Abort failed, ex: " + ex);
            }
            finally
            {
                messageNotifier.SendAbortMessageAndFinish(Item);
            }
        }

        #endregion

        private void DoInstallExe()
        {
            this.overallInstallTimer.Start();

            string arguments = installerVariablesStore.ReplaceVariables(Item.CommandLine);
            log.Info(string.Format("Environment context applied to command line ... Before [{0}] -> After[{1}]", Item.CommandLine, arguments));

            // Reset so that a code left from an earlier run does not carry over.
            ExitCode = 0;

            this.messageNotifier.SendInstallationStartMessage(Item);

            log.Debug(string.Format("Installing \"{0} {1}\"", localFilePath, arguments));

            // UseShellExecute must be false for standard output to be redirected; CreateNoWindow
            // keeps a console window from appearing.
            var startInfo = new ProcessStartInfo
            {
                Arguments = arguments,
                CreateNoWindow = true,
                FileName = localFilePath,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };

            // Assigning the field inside the using statement lets Abort see the process while it
            // runs; the process is disposed before the field is cleared.
            using (process = new Process { StartInfo = startInfo })
            {
                try
                {
                    Execute(process);
                    // A non-zero exit code is turned into an exception so it goes through the same
                    // failure reporting as a start error.
                    if (ExitCode != 0)
                    {
                        throw new InvalidOperationException(string.Format("Process exited with code {0}", ExitCode));
                    }
                    this.overallInstallTimer.Stop(OipStrings.InstallationHeader,
                        string.Format(OipStrings.ProcessSuccess, localFilePath, arguments), operationSucceeded: true);

                }
                catch (Exception ex)
                {
                    var startInfoDump = startInfo.Dump();
                    // The exit code is read again from the process so the failure message and log
                    // carry it; the notifier is told before the timer is stopped.
                    ExitCode = process.SafeGetExitCode();
                    this.messageNotifier.SendExectutionFailedMessage(localFilePath, this.ExitCode);
                    log.Error(string.Format("Failed to execute process.\r\nStart Info:\r\n{0}\r\nExit Code: {1}\r\n{2}", startInfoDump, ExitCode, ex));
                    this.overallInstallTimer.Stop(OipStrings.InstallationHeader,
                        string.Format(OipStrings.ProcessFailure, startInfoDump, ExitCode, ex), operationSucceeded: false);
                }
            }
            process = null;
        }

        /// <summary>
        /// Blocks the scheduler thread until the process exits and stores its exit code in
        /// ExitCode.
        /// </summary>
        private void Execute(Process proc)
        {
            log.Debug(string.Format("Filename: {0}, Cmdline: {1}, Version {2}", proc.StartInfo.FileName,
                proc.StartInfo.Arguments, Item.ProductVersion));

            StringBuilder stdout = new StringBuilder();
            // Output lines arrive on another thread and are appended as they come; the final event
            // with null data adds an empty line.
            proc.OutputDataReceived += (s, e) => stdout.AppendLine(e.Data);
            proc.Start();
            proc.BeginOutputReadLine();
            // Polls in one-second waits until the process has exited.
            while (!proc.HasExited)
            {
                proc.WaitForExit((int) TimeSpan.FromSeconds(1).TotalMilliseconds);
            }
            // The exit code is stored here; the caller treats a non-zero value as a failure.
            ExitCode = proc.ExitCode;
            try
            {
                // The log path is built from the full executable path with a "_stdout" suffix. If
                // writing fails, the captured output is put into the error log instead and the
                // stored exit code still decides success.
                using (StreamWriter stdoutWriter = File.CreateText(logFilePathProvider.GetPath(log, string.Format("{0}_stdout", proc.StartInfo.FileName))))
                {
                    stdoutWriter.WriteLine("Standard Output of executable installer {0}", proc.StartInfo.FileName);
                    stdoutWriter.Write(stdout.ToString());
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Error while writing stdout of {0} executable. Ex={1}. \n Stdout: {2}", proc.StartInfo.FileName, e, stdout.ToString());
            }
        }

    }
}
