/*
 * Runs an external command described by the task element and collects its output into the
 * diagnostics zip. Run creates a unique temp folder and passes its path to the process both as the
 * EXECOUTPUT environment variable and wherever %EXECOUTPUT% appears in the arguments. A background
 * thread kills the process if it exceeds ProcessTimeout. Optionally, standard output is captured
 * to a zip entry. After the timeout thread finishes, every top-level file in the folder is added
 * under the OutputFolder attribute, and the folder is then deleted.
 */
using Microsoft.Extensions.Logging;
using ValteMex.DepInjectedClassWalker.Interfaces;
using ValteMex.Diags.Extensions.Common;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;


namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class ExecTask : Task
    {
        #region LOGGING

        private static readonly ILogger log = global::ValteMex.DepInjectedClassWalker.IoC.Installer.GetLogger<DatabaseQueryTask>();

        public class TaskMetadata : TaskMetadata<ExecTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider) { }
            public override IEnumerable<TaskServiceKey> PluginKeys
                => new[]
                {
                new TaskServiceKey(
                    FileExtensionSettings.MachineDefinitionsExtension,
                     "exec"),
                };
        }

        #endregion LOGGING

        private string command;

        private string arguments;

        private string workingDirectory;

        private string stdOutputFile;

        private string outputFolder;

        /// <summary>
        /// Stays TimeSpan.Zero when the Timeout attribute is missing or unparsable, and
        /// ProcessTimeout treats that as "use the configured default".
        /// </summary>
        private TimeSpan timeout;

        public ExecTask(XmlNode node) : base(node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            this.command = Task.GetAttribute(node, "Command", false);
            this.arguments = Task.GetAttribute(node, "Arguments", true);
            this.workingDirectory = Task.GetAttribute(node, "WorkingDirectory", true);
            this.stdOutputFile = Task.GetAttribute(node, "StdOutputFile", true);
            this.outputFolder = Task.GetAttribute(node, "OutputFolder", true);
            // The return value of TryParse is ignored. Failure simply leaves timeout at zero.
            TimeSpan.TryParse(Task.GetAttribute(node, "Timeout", true), out this.timeout);
        }

        /// <summary>
        /// Gives the wait in milliseconds. A positive Timeout attribute wins, for example
        /// "00:02:00" gives 120000. Otherwise the ProccessTimeout app setting is read as minutes,
        /// defaulting to 5, which gives 300000.
        /// </summary>
        private int ProcessTimeout
        {
            get
            {
                int inTimeout;
                if (!Int32.TryParse(ConfigurationManager.AppSettings["ProccessTimeout"], out inTimeout))
                {
                    inTimeout = 5;
                }

                if (timeout <= TimeSpan.Zero)
                {
                    return (int)TimeSpan.FromMinutes(inTimeout).TotalMilliseconds;
                }
                else
                {
                    return (int)timeout.TotalMilliseconds;
                }
            }
        }

        private bool RedirectStdout
        {
            get
            {
                return (!String.IsNullOrEmpty(stdOutputFile));
            }
        }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<String, object> runtimeParams)
        {
            if (zipStream == null)
            {
                throw new ArgumentNullException("zipStream");
            }

            // This local shadows the field. The local is the on-disk folder the process writes
            // into, while the field is the folder path used inside the zip.
            String outputFolder = Path.Combine(Path.GetTempPath(), "SvcExecTask_" + Guid.NewGuid());
            try
            {
                DirectoryInfo di = Directory.CreateDirectory(outputFolder);
                Process process = new Process();
                process.StartInfo.FileName = this.command;
                // Replacing %EXECOUTPUT% lets the command line point at the unique output folder.
                process.StartInfo.Arguments = this.arguments.Replace("%EXECOUTPUT%", outputFolder);
                if (String.IsNullOrEmpty(this.workingDirectory))
                {
                    // With no WorkingDirectory attribute, the process runs in the application's
                    // base directory.
                    process.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                }
                else
                {
                    process.StartInfo.WorkingDirectory = this.workingDirectory;
                }
                process.StartInfo.EnvironmentVariables.Add("EXECOUTPUT", outputFolder);
                process.StartInfo.RedirectStandardOutput = RedirectStdout;
                // UseShellExecute must be false for output redirection and custom environment
                // variables to take effect.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.ErrorDialog = false;
                process.StartInfo.CreateNoWindow = true;

                if (!process.Start())
                {
                    log.LogError($"Process '{this.command} {this.arguments}' from {DiagnosticsFileInfo.FullName} (line {LineNumber}) failed to start.");
                    // The finally block still removes the empty output folder on this early
                    // return.
                    return;
                }

                //Start a tread to monitor timeout
                Thread timeoutThread = new Thread(new ParameterizedThreadStart(MonitorProcessTimeout));
                // As a background thread, it does not keep the host process alive.
                timeoutThread.IsBackground = true;
                timeoutThread.Start(process);


                // Standard output is drained to the end before Join, so the process cannot stall
                // on a full output pipe while this thread waits.
                if (RedirectStdout)
                {
                    string outputPath = Path.GetTempFileName();
                    try
                    {
                        using (StreamReader processOutput = process.StandardOutput)
                        {
                            using (StreamWriter writer = File.CreateText(outputPath))
                            {
                                while (!processOutput.EndOfStream)
                                {
                                    writer.WriteLine(processOutput.ReadLine());
                                }
                            }
                        }
                        if (log.IsEnabled(LogLevel.Debug))
                        {
                            log.LogDebug("Adding " + outputPath + " as " + stdOutputFile + " to zip file.");
                        }
                        // This overload takes no duplicate watcher, unlike the per-file adds in
                        // other tasks.
                        zipStream.AddFile(outputPath, stdOutputFile);
                    }
                    finally
                    {
                        DeleteFile(outputPath, log);
                    }
                }

                // Waits until the process has exited or been killed, so that files in the folder
                // are complete before they are collected.
                timeoutThread.Join();

                // Only files directly in the folder are collected. Subfolders are not searched.
                foreach (FileInfo fileInfo in di.GetFiles())
                {
                    string fileName = Path.Combine(this.outputFolder, fileInfo.Name);
                    if (log.IsEnabled(LogLevel.Debug))
                    {
                        log.LogDebug("Adding " + fileInfo.FullName + " as " + fileName + " to zip file.");
                    }
                    zipStream.AddFile(fileInfo.FullName, fileName);
                }
                return;
            }
            catch (Exception ex)
            {
                log.LogError(ex.ToString());
                return;
            }
            finally
            {
                try
                {
                    // The folder is removed recursively. Failures are logged and not rethrown.
                    Directory.Delete(outputFolder, true);
                }
                catch (Exception ex)
                {
                    log.LogError(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Runs on the timeout thread. When the process exits within ProcessTimeout, the thread
        /// simply ends. Otherwise it kills the process and waits for the exit, so that Run's Join
        /// returns only after the process is gone.
        /// </summary>
        private void MonitorProcessTimeout(object state)
        {
            Process process = (Process)state;
            if (!process.WaitForExit(ProcessTimeout))
            {
                log.LogError($"Process '{process.StartInfo.FileName} {process.StartInfo.Arguments}' from {DiagnosticsFileInfo.FullName} (line {LineNumber}) timed out and will be killed.");
                process.Kill();
                process.WaitForExit();
                log.LogError($"Process '{process.StartInfo.FileName} {process.StartInfo.Arguments}' from {DiagnosticsFileInfo.FullName} (line {LineNumber}) was killed.");
                return;
            }
        }
    }
}
