/*
 * Starts an external program with a hidden window and redirected output, and gathers its stdout
 * and stderr lines through asynchronous event handlers. When told to wait, it logs both streams
 * and returns the exit code. Otherwise it returns 0 right after starting.
 */
using System.Diagnostics;
using System.Text;
using ValteMex.Logging;

namespace ValteMex.Orion.Security
{
	public static class ProcessRunner
	{
        private static readonly Log log = new Log();

	    private class OutputCollector
	    {
	        public StringBuilder error = new StringBuilder();
	        public StringBuilder output = new StringBuilder();

            public void ErrorDataReceived(object sender, DataReceivedEventArgs e) => error.AppendLine(e.Data);

            public void OutputDataReceived(object sender, DataReceivedEventArgs e) => output.AppendLine(e.Data);
	    }

		public static int Run(string fileName, string arguments)
		{
			return Run(fileName, arguments, true);
		}

		public static int Run(string fileName, string arguments, bool waitForExit)
		{
			using (log.Block($"ProcessRunner.Run(\"{fileName}\", \"{arguments}\")"))
			{
				ProcessStartInfo startInfo = new ProcessStartInfo(fileName)
				{
					WindowStyle = ProcessWindowStyle.Hidden,
					CreateNoWindow = true,
					Arguments = arguments,
					UseShellExecute = false,
					RedirectStandardError = true,
					RedirectStandardOutput = true
				};

			    var collector = new OutputCollector();
				Process process = new Process { StartInfo = startInfo };
                process.OutputDataReceived += collector.OutputDataReceived;
			    process.ErrorDataReceived += collector.ErrorDataReceived;

				process.Start();

				// Asynchronous reads must begin after Start. They drain both pipes, so the child
				// cannot stall on a full output buffer while WaitForExit runs.
				process.BeginOutputReadLine();

				process.BeginErrorReadLine();

				if (waitForExit)
				{
					process.WaitForExit();
					
				    log.InfoFormat("stdout: {0}", collector.output);
				    log.InfoFormat("stderr: {0}", collector.error);

				    log.InfoFormat("exit: {0}", process.ExitCode);
					return process.ExitCode;
				}
				else
				{
					// 0 here only means the process was started, because its exit code is not read
					// on this path.
					return 0;
				}
			}
		}
	}
}
