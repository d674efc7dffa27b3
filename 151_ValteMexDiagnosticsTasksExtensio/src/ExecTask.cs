/*
 * Runs an external command described by an XML task node and adds what it produces to a
 * diagnostics zip archive. Run first creates a fresh temp directory. It passes that directory's
 * path to the child in two ways: the %EXECOUTPUT% macro in the arguments and the EXECOUTPUT
 * environment variable. It then starts the process hidden. A background thread running
 * MonitorProcessTimeout kills the child if it runs past ProcessTimeout, while Run copies any
 * redirected standard output into the archive. Once the monitor thread ends, the top-level files
 * left in the temp directory are added under OutputFolder, and the directory is deleted.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;
using Microsoft.Extensions.Logging;
using ValteMex.Diags.Extensions.Common;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class ExecTask : Task
    {
		private static readonly ILogger log = ValteMex.Pluggability.IoC.Installer.GetLogger<DatabaseQueryTask>();
        private readonly string command;
        private readonly string arguments;
        private readonly string workingDirectory;
        private readonly string stdOutputFile;
        private readonly string outputFolder;
        /// <summary>
        /// Stays TimeSpan.Zero when the Timeout attribute is absent or cannot be parsed, which
        /// makes ProcessTimeout fall back to the configured minutes.
        /// </summary>
        private TimeSpan timeout;

        public ExecTask(XmlNode node) : base(node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            command = GetAttribute(node, "Command", false);
            arguments = GetAttribute(node, "Arguments", true);
            workingDirectory = GetAttribute(node, "WorkingDirectory", true);
            stdOutputFile = GetAttribute(node, "StdOutputFile", true);
            outputFolder = GetAttribute(node, "OutputFolder", true);

            TimeSpan.TryParse(GetAttribute(node, "Timeout", true), out timeout);
        }

        /// <summary>
        /// Milliseconds to wait before killing the child. A positive Timeout attribute wins:
        /// "00:00:30" gives 30000. Otherwise the ProccessTimeout app setting is read as whole
        /// minutes, and if it is missing or not an integer, 5 minutes gives 300000.
        /// </summary>
        private int ProcessTimeout
        {
            get
            {
                int minutes;
                if (!int.TryParse(ConfigurationManager.AppSettings["ProccessTimeout"], out minutes))
                {
                    //Default timeout is 5 minutes.
                    minutes = 5;
                }

                return (int)(timeout > TimeSpan.Zero ? timeout : TimeSpan.FromMinutes(minutes)).TotalMilliseconds;
            }
        }

        private bool RedirectStdout
        {
            get { return !string.IsNullOrEmpty(stdOutputFile); }
        }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            if (zipStream == null)
            {
                throw new ArgumentNullException("zipStream");
            }

            // per-task unique temporary directory for additional outputs
            string execOutputDirectory = Path.Combine(Path.GetTempPath(), "SvcExecTask_" + Guid.NewGuid());

            try
            {
                DirectoryInfo execOutputDirInfo = Directory.CreateDirectory(execOutputDirectory);

                Process process = new Process();
                process.StartInfo.FileName = command;

                // replace predefined macro in arguments
                process.StartInfo.Arguments = arguments.Replace("%EXECOUTPUT%", execOutputDirectory);

                if (string.IsNullOrEmpty(workingDirectory))
                {
                    // With no WorkingDirectory attribute, the child starts in the host
                    // application's base directory, so relative paths in the command and arguments
                    // resolve there.
                    process.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                }
                else
                {
                    process.StartInfo.WorkingDirectory = workingDirectory;
                }

                // provide environment configured unique temporary directory
                process.StartInfo.EnvironmentVariables.Add("EXECOUTPUT", execOutputDirectory);

                process.StartInfo.RedirectStandardOutput = RedirectStdout;
                // UseShellExecute must be false for both stdout redirection and the
                // EnvironmentVariables entry above to take effect.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.ErrorDialog = false;
                process.StartInfo.CreateNoWindow = true;

                bool started = process.Start();

                // A process that did not start still reaches the finally block below, so the empty
                // temp directory is removed.
                if (!started)
                {
                    log.LogError(string.Format("Process '{0} {1}' from {2} (line {3}) failed to start.", command, arguments, DiagnosticsFileInfo.FullName, LineNumber));
                    return;
                }

                // The watchdog needs its own thread because the stdout read loop below blocks
                // until the child closes its output, so a hung child would otherwise stall Run.
                // IsBackground keeps the thread from holding the host process open.
                Thread monitorProcessThread = new Thread(MonitorProcessTimeout);
                monitorProcessThread.IsBackground = true;
                monitorProcessThread.Start(process);

                // Copy the result.
                if (RedirectStdout)
                {
                    string fileName = Path.GetTempFileName();

                    try
                    {
                        using (StreamReader reader = process.StandardOutput)
                        {
                            using (StreamWriter writer = File.CreateText(fileName))
                            {
                                // EndOfStream only becomes true once the child closes stdout,
                                // normally when it exits or after the watchdog kills it.
                                while (!reader.EndOfStream)
                                {
                                    writer.WriteLine(reader.ReadLine());
                                }
                            }
                        }

                        if (log.IsEnabled(LogLevel.Debug))
                        {
                            log.LogDebug("Adding " + fileName + " as " + stdOutputFile + " to zip file.");
                        }

                        // The captured output goes into the archive under the StdOutputFile name;
                        // the temp copy is deleted in the finally either way.
                        zipStream.AddFile(fileName, stdOutputFile);
                    }
                    finally
                    {
                        DeleteFile(fileName, log);
                    }
                }

                // Joining the watchdog guarantees the child has exited or been killed before its
                // output folder is read, so no file is collected while still being written.
                monitorProcessThread.Join();

                // Add additional data, if any was produced by the application
                foreach (FileInfo file in execOutputDirInfo.GetFiles())
                {
                    // Only top-level files of the temp directory are enumerated and placed flat
                    // under OutputFolder; subdirectories the child creates are dropped along with
                    // the directory.
                    string zipOutputFilename = Path.Combine(outputFolder, file.Name);

                    if (log.IsEnabled(LogLevel.Debug))
                    {
                        log.LogDebug("Adding " + file.FullName + " as " + zipOutputFilename + " to zip file.");
                    }

                    zipStream.AddFile(file.FullName, zipOutputFilename);
                }
            }
            catch (Exception exception)
            {
                // Failures after the null check are logged, not rethrown, and the temp directory
                // is still cleaned up.
                log.LogError(exception.ToString());
            }
            finally
            {
                // clean up the per-task unique temporary output directory
                try
                {
                    // The recursive delete removes whatever the child left behind; a failure here,
                    // such as a file that is still locked, is only logged.
                    Directory.Delete(execOutputDirectory, true);
                }
                catch (Exception exception)
                {
                    log.LogError(exception.ToString());
                }
            }
        }

        private void MonitorProcessTimeout(object state)
        {
            Process process = (Process)state;
            // WaitForExit returns false only when the timeout elapses first; the second, unbounded
            // WaitForExit after Kill waits for termination to finish before it is logged.
            if (!process.WaitForExit(ProcessTimeout))
            {
                log.LogError(string.Format("Process '{0} {1}' from {2} (line {3}) timed out and will be killed.", process.StartInfo.FileName, process.StartInfo.Arguments, DiagnosticsFileInfo.FullName, LineNumber));
                process.Kill();
                process.WaitForExit();
                log.LogError(string.Format("Process '{0} {1}' from {2} (line {3}) was killed.", process.StartInfo.FileName, process.StartInfo.Arguments, DiagnosticsFileInfo.FullName, LineNumber));
            }
        }

        public class TaskMetadata : TaskMetadata<ExecTask>
        {
            public TaskMetadata(ValteMex.Pluggability.Contract.IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            public override IEnumerable<TaskServiceKey> PluginKeys
            {
                get
                {
                    return new[] {
                    new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "exec")
                };
                }
            }
        }
    }
}
