/*
 * Runs an installer executable or script named by the chain item as a child process and reports
 * start, failure and abort through an install message notifier. Execute resolves the file path by
 * replacing installer variables and, if a percent sign remains, expanding environment variables. A
 * missing file is reported as failed without starting anything. DoInstallScript builds the command
 * line the same way, starts the process in the installers folder with redirected standard output,
 * and treats a non-zero exit code as failure. Execute(Process) polls until the process exits,
 * records ExitCode and writes the captured output to a log file, while Abort kills the process
 * held in the shared field.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.OIP;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    internal class ScriptExecutor : ExecutorBase
    {
        private readonly ILogger log;
        private readonly IScheduler rxScheduler;
        private readonly IInstallMessageNotifierFactory messageNotifierFactory;
        private readonly IInstallerPathsProvider installerPathsProvider;
        private readonly ILogFilePathProvider logFilePathProvider;
        private readonly IInstallerVariablesStore installerVariablesStore;
        private readonly IOipTimer overallInstallTimer;

        /// <summary>
        /// Set only while the using block in DoInstallScript runs and cleared afterwards. Abort
        /// reads it to decide whether there is a process to kill.
        /// </summary>
        private Process process;
        private string localFilePath;

        /// <summary>
        /// Reset to 0 before each run and then set from the process exit code. When the file is
        /// missing, Execute reports the failure with whatever value this holds, which is 0 on a
        /// first run.
        /// </summary>
        public int ExitCode
        {
            get;
            private set;
        } = 0;

        public ScriptExecutor(InstallChainItem item, ITranslator translator, IInstallerVariablesStore installerVariablesStore, Func<Type, ILogger> loggerFactory,
            IScheduler rxScheduler, IInstallMessageNotifierFactory messageNotifierFactory, IOipTimerFactory oipTimerFactory,
            IInstallerPathsProvider installerPathsProvider, ILogFilePathProvider logFilePathProvider)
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
            Require.NotNull(logFilePathProvider, "logFilePathProvider");

            this.rxScheduler = rxScheduler;
            this.messageNotifierFactory = messageNotifierFactory;
            this.installerPathsProvider = installerPathsProvider;
            this.logFilePathProvider = logFilePathProvider;
            this.installerVariablesStore = installerVariablesStore;
            log = loggerFactory(GetType());
            overallInstallTimer = oipTimerFactory.Create();
        }

        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            var observable = Observable.Create<InstallExecutorMessage>(observer =>
            {
                messageNotifier = messageNotifierFactory.CreateNotifier(InstallExecutorType.ScriptExecutor, observer);

                // Variables are replaced in the original string form of the repository URI, not in
                // its local path.
                localFilePath = installerVariablesStore.ReplaceVariables(Item.InstallerRepository.OriginalString);

                // Expansion runs only if a percent sign survives variable replacement. For
                // example, %ProgramFiles%\tool\setup.cmd is expanded, while a path without % is
                // left as it is.
                if (localFilePath.Contains("%"))
                {
                    localFilePath = Environment.ExpandEnvironmentVariables(localFilePath);
                }

                // This check uses the static File API, so it goes to the real file system rather
                // than through an injected abstraction.
                if (File.Exists(localFilePath))
                {
                    log.Debug(string.Format("Path verification succeed for product {0}, file: '{1}'. The execution continues.", Item.ProductName, localFilePath));
                    DoInstallScript();
                }
                else
                {
                    log.Warn(string.Format("Path verification failed for product {0}, file: '{1}'. The execution will fail. Re-try needed.", Item.ProductName, localFilePath));
                    // The failure is reported through the notifier, but the observable still
                    // completes normally rather than signalling an error.
                    messageNotifier.SendExectutionFailedMessage(localFilePath, ExitCode);
                }

                observer.OnCompleted();

                return Disposable.Create(() => log.Debug("Service Manager executor has unsubscribed"));
            });

            return observable.SubscribeOn(rxScheduler).Publish();
        }

        public override void Abort()
        {
            // A null process means either that nothing has started yet or that DoInstallScript has
            // finished and cleared the field.
            if (process == null)
            {
                return;
            }

            try
            {
                // Kill can throw, for example when the process has already exited. The exception
                // is logged, and the finally block still sends the abort message.
                process.Kill();
            }
            catch (Exception ex)
            {
                log.Error("ScriptExecutor.Abort failed, ex: " + ex);
            }
            finally
            {
                // messageNotifier is assigned in Execute's subscribe callback, so an abort is
                // reported through the same notifier as the run it ends.
                messageNotifier.SendAbortMessageAndFinish(Item);
            }
        }

        private void DoInstallScript()
        {
            overallInstallTimer.Start();

            // Both the raw and the substituted command line are logged next, so the variable
            // substitution can be checked in the log.
            string commandLine = installerVariablesStore.ReplaceVariables(Item.CommandLine);
            log.Info($"Environment context applied to command line ... Before [{Item.CommandLine}] -> After[{commandLine}]");

            ExitCode = 0;

            messageNotifier.SendInstallationStartMessage(Item);

            log.Debug(string.Format("Executing \"{0} {1}\"", localFilePath, commandLine));
            // UseShellExecute must be false for RedirectStandardOutput to work. The working
            // directory is the installers location, not the script's own folder.
            var startInfo = new ProcessStartInfo
            {
                Arguments = commandLine,
                WorkingDirectory = installerPathsProvider.InstallersLocation,
                CreateNoWindow = true,
                FileName = localFilePath,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };

            // The using block disposes the Process on every path. The field keeps a reference to
            // the disposed object until it is set to null after the block.
            using (process = new Process { StartInfo = startInfo })
            {
                try
                {
                    Execute(process);
                    // A non-zero exit code is turned into an exception, so exit-code failures and
                    // thrown failures share the single catch below.
                    if (ExitCode != 0)
                    {
                        throw new InvalidOperationException(string.Format("Process exited with code {0}", ExitCode));
                    }

                    overallInstallTimer.Stop(OipStrings.InstallationHeader, string.Format(OipStrings.ProcessSuccess, localFilePath, commandLine));
                }
                catch (Exception ex)
                {
                    string startInfoDump = startInfo.Dump();
                    // ExitCode is replaced with the value from SafeGetExitCode before it is sent
                    // in the failure message and written to the log.
                    ExitCode = process.SafeGetExitCode();

                    messageNotifier.SendExectutionFailedMessage(localFilePath, ExitCode);

                    log.Error(string.Format("Failed to execute process.\r\nStart Info:\r\n{0}\r\nExit Code: {1}\r\n{2}", startInfoDump, ExitCode, ex));

                    // Stop is called here with a failure message and an extra false argument. The
                    // success Stop above is skipped whenever an exception reaches this catch.
                    overallInstallTimer.Stop(OipStrings.InstallationHeader, string.Format(OipStrings.ProcessFailure, startInfoDump, ExitCode, ex), false);
                }
            }

            process = null;
        }

        private void Execute(Process proc)
        {
            log.Debug(string.Format("Filename: {0}, Cmdline: {1}, Version {2}", proc.StartInfo.FileName, proc.StartInfo.Arguments, Item.ProductVersion));

            StringBuilder stdout = new StringBuilder();
            // Each output line is appended to the builder. At end of stream e.Data is null, and
            // AppendLine then adds only a line break.
            proc.OutputDataReceived += (s, e) => { stdout.AppendLine(e.Data); };

            proc.Start();

            // BeginOutputReadLine must follow Start. Reading asynchronously stops the child from
            // blocking on a full output pipe while this thread waits.
            proc.BeginOutputReadLine();

            // The one-second WaitForExit is repeated until HasExited is true, so this thread waits
            // with no overall limit until the process ends or Abort kills it.
            while (!proc.HasExited)
            {
                proc.WaitForExit((int)TimeSpan.FromSeconds(1).TotalMilliseconds);
            }

            // The exit code is stored here; the caller treats a non-zero value as a failure.
            ExitCode = proc.ExitCode;

            try
            {
                // Writing the output file is best effort. Any failure is logged together with the
                // captured output, and the ExitCode set above is kept.
                using (StreamWriter sw = File.CreateText(logFilePathProvider.GetPath(log, string.Format("{0}_stdout", proc.StartInfo.FileName))))
                {
                    sw.WriteLine("Standard Output of executable installer {0}", proc.StartInfo.FileName);
                    sw.Write(stdout.ToString());
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Error while writing stdout of {0} executable. Ex={1}. \n Stdout: {2}", proc.StartInfo.FileName, e, stdout.ToString());
            }
        }
    }
}
