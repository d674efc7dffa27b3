/*
 * Wraps process handling in three ways. It runs a configured process to completion while
 * collecting its standard output line by line. It hands out a wrapped Process for callers that
 * drive the process themselves. It builds start info that runs a command string through cmd.exe
 * /c, with all streams redirected and no window.
 */
using System.Diagnostics;
using ValteMex.Administration.Utils.System;
using System.Text;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Utils
{
    public class ProcessProvider : IProcessProvider
    {
        /// <summary>
        /// The caller's start info must set RedirectStandardOutput and disable UseShellExecute;
        /// otherwise BeginOutputReadLine throws InvalidOperationException.
        /// </summary>
        public string GetProcessStdOutput(ProcessStartInfo startInfo)
        {
            Require.NotNull(startInfo, nameof(startInfo));

            using (var process = new Process())
            {
                var output = new StringBuilder();
                process.StartInfo = startInfo;
                // The handler is attached before the process starts so that no line is missed. At
                // end of stream Data arrives as null, which appends one extra empty line.
                process.OutputDataReceived += (sender, args) => output.AppendLine(args.Data);
                process.Start();
                process.BeginOutputReadLine();
                if (startInfo.RedirectStandardError)
                {
                    // Standard error is read only to drain it, and since no handler is attached
                    // its lines are discarded. Draining keeps the child from blocking on a full
                    // error pipe.
                    process.BeginErrorReadLine();
                }
                // Without a timeout, WaitForExit also waits for the asynchronous output reads to
                // finish, so the builder is complete when it is returned.
                process.WaitForExit();
                return output.ToString();
            }
        }

        public IProcess CreateProcess()
        {
            return new ProcessWrap(new Process());
        }

        public ProcessStartInfo GetProcessStartInfoForCmdCommand(string command)
        {
            Require.NotEmpty(command, nameof(command));

            return new ProcessStartInfo("cmd.exe", "/c " + command)
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };
        }
    }
}
