/*
 * Runs an external program in a hidden window and, when asked to wait, gathers its stdout and
 * stderr lines through asynchronous events into an OutputCollector. The static Run overloads pack
 * their arguments into Options and call the instance Run, returning only the exit code. While
 * waiting, an optional ManualResetEvent is polled; when it is set before the process exits,
 * EndProcessTree can kill the process and its descendants, found through WMI. The command line and
 * the captured output pass through an optional filter before they are logged.
 */
using System;
using System.Management;
using System.Diagnostics;
using System.Threading;
using System.Text;
using ValteMex.Logging;
using System.Linq;

namespace ValteMex.Common.Utility
{
    /// <summary>
    /// This is a wrapper around the Process class that can be passed to the CI as needed.
    /// </summary>
    public class ProcessRunner : IProcessRunner
    {
        public class Options
        {
            public string FileName { get; set; }
            public string Arguments { get; set; }
            public bool WaitForExit { get; set; }
            public ManualResetEvent RunCancelled { get; set; }
            public bool KillProcess { get; set; }
            public string WorkingDirectory { get; set; }
            public Func<string, string> OutputLogFilter { get; set; }
        }

        public class Results
        {
            public int ExitCode { get; set; }
            public string StandardOutput { get; set; }
            public string StandardError { get; set; }
        }

        private static readonly Log log = new Log();

        public static int Run(string fileName, string arguments)
        {
            // Defaults: wait for exit, no cancellation event, kill on cancel, and the start info's
            // default working directory.
            return Run(fileName, arguments, true, null, true, null);
        }

        public static int Run(string fileName, string arguments, bool waitForExit, ManualResetEvent runCancelled = null, bool killProcess = true, string workingDirectory = null)
        {
            ProcessRunner runner = new ProcessRunner();

            Results results = runner.Run(new Options
            {
                FileName = fileName,
                Arguments = arguments,
                WaitForExit = waitForExit,
                RunCancelled = runCancelled,
                KillProcess = killProcess,
                WorkingDirectory = workingDirectory
            });

            return results.ExitCode;
        }

        public Results Run(Options options)
        {
            // The filter is applied to the logged command line as well as to the output.
            string block = MaybeFilter("ProcessRunner.Run(\"" + options.FileName + "\", \"" + options.Arguments + "\")", options.OutputLogFilter);
            using (log.Block(block))
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(options.FileName)
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true,
                    Arguments = options.Arguments,
                    UseShellExecute = false
                };

                if (!String.IsNullOrEmpty(options.WorkingDirectory)) startInfo.WorkingDirectory = options.WorkingDirectory;

                Process proc = new Process
                {
                    StartInfo = startInfo
                };

                OutputCollector collector = new OutputCollector();
                // Redirection and handlers must be set before Start; without waiting, no output is
                // captured.
                if (options.WaitForExit)
                {
                    proc.StartInfo.RedirectStandardError = true;
                    proc.StartInfo.RedirectStandardOutput = true;

                    proc.OutputDataReceived += collector.OutputDataReceived;
                    proc.ErrorDataReceived += collector.ErrorDataReceived;
                }

                proc.Start();

                log.Debug($"ProcessRunner.Run() Started process PID {proc.Id}");

                // Fire-and-forget: reports exit code 0 whatever the process later does.
                if (!options.WaitForExit) return new Results { ExitCode = 0 };

                // Asynchronous reading needs a started process with redirected streams, both of
                // which hold at this point.
                proc.BeginOutputReadLine();
                proc.BeginErrorReadLine();

                if (options.RunCancelled != null)
                {
                    bool exited = false;
                    // Checks for exit every 250 ms, then checks the event without blocking; the
                    // do-while waits at least once even if the event is already set. Example:
                    // event set after 1 s gives about four waits before the loop ends.
                    do
                    {
                        if (proc.WaitForExit(250))
                        {
                            exited = true;
                            // The untimed wait lets the asynchronous output handlers finish.
                            proc.WaitForExit();
                            break;
                        }
                    } while (!options.RunCancelled.WaitOne(0));

                    // Cancelled without KillProcess, the process keeps running, HasExited is false
                    // and ExitCode stays 0.
                    if (!exited && options.KillProcess)
                    {
                        log.Debug("ProcessRunner.Run() ending process on request");
                        EndProcessTree(proc);
                    }
                }
                else
                {
                    proc.WaitForExit();
                }

                log.Debug("ProcessRunner.Run() Process does not block calling thread anymore.");

                log.InfoFormat("stdout: {0}", MaybeFilter(collector.Output, options.OutputLogFilter));
                log.InfoFormat("stderr: {0}", MaybeFilter(collector.Error, options.OutputLogFilter));

                Results results = new Results { StandardOutput = collector.Output.ToString(), StandardError = collector.Error.ToString() };
                // ExitCode can only be read once the process has exited; otherwise the result
                // keeps the default 0.
                if (proc.HasExited)
                {
                    results.ExitCode = proc.ExitCode;
                }
                else
                {
                    log.InfoFormat("ProcessRunner.Run() Process has not exited.");
                }

                log.InfoFormat("exit: {0}", results.ExitCode);

                return results;
            }
        }

        /// <summary>
        /// Receives lines from the process's output threads; each event appends one line, so the
        /// end-of-stream event with null Data adds an empty line.
        /// </summary>
        private class OutputCollector
        {
            public readonly StringBuilder Error = new StringBuilder();
            public readonly StringBuilder Output = new StringBuilder();

            public void ErrorDataReceived(object sender, DataReceivedEventArgs e)
            {
                Error.AppendLine(e.Data);
            }

            public void OutputDataReceived(object sender, DataReceivedEventArgs e)
            {
                Output.AppendLine(e.Data);
            }
        }

        private static string MaybeFilter(object output, Func<string, string> outputLogFilter)
        {
            // A null value is logged as the text "null"; StringBuilders are turned into strings
            // here.
            string str = (output ?? "null").ToString();
            return outputLogFilter != null ? outputLogFilter(str) : str;
        }

        /// <summary>
        /// Depth-first: finds direct children by parent PID through WMI, ends each child's tree,
        /// then kills this process. Failures are logged, never thrown.
        /// </summary>
        private static void EndProcessTree(Process proc)
        {
            try
            {
                // get the child process of this process
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_Process Where ParentProcessID=" + proc.Id.ToString()))
                using (ManagementObjectCollection objectCollection = searcher.Get())
                {

                    // WMI returns the ProcessID property as an object, so it is converted to int.
                    foreach (int childProcId in objectCollection.Cast<ManagementObject>().Select(mo => Convert.ToInt32(mo["ProcessID"])))
                    {
                        try
                        {
                            using (Process childProc = Process.GetProcessById(childProcId))
                            {
                                // Only a process started no earlier than this one can be its
                                // child; an older process with a matching parent PID is left
                                // running.
                                if (proc.StartTime <= childProc.StartTime) // leave the command prompt alone if it was existing before the command was run
                                    EndProcessTree(childProc);
                            }
                        }
                        catch (Exception err)
                        {
                            log.Error($"Error trying to get process PID {proc.Id}", err);
                        }
                    }

                    // end this proc
                    try
                    {
                        log.Debug($"ProcessRunner.Run() killing process '{proc.ProcessName}' PID {proc.Id}");
                        // Killed after its children, so their parent PID still matches this
                        // process while they are being searched.
                        proc.Kill();
                    }
                    catch (Exception err)
                    {
                        log.Error($"Error trying to kill process PID {proc.Id}", err);
                    }
                }

            }
            catch (Exception err)
            {
                log.Error($"Error trying search process PID {proc.Id}", err);
            }
        }
	}
}
