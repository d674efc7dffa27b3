/*
 * Runs one batch script from the RabbitMQ sbin folder with a fixed, pre-quoted argument string and
 * turns the process result into an ExecutionResult. The constructor builds the script path from
 * the environment's RabbitPath and quotes each argument once. Execute passes path and arguments to
 * the environment's process runner, waits for exit, and judges success by exit code zero, one
 * known stderr message, or the optional IsSuccessForNonZeroExitCode callback. ArgumentLogFilter
 * changes only what is logged; the process always receives the unfiltered arguments.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ValteMex.Common.Utility;
using ValteMex.Logging;

namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
    class RabbitBatExecutor : IRabbitBatExecutor
    {
	    private readonly RabbitCommandEnvironment _commandEnvironment;
	    private readonly string _batFileName;
	    private readonly string _batFilePath;
	    private readonly string _args;

	    private static readonly Log Log = new Log();

	    public string Name { get; }

	    /// <summary>
	    /// The filter applies to this display string only; Execute passes the raw _args to the
	    /// process.
	    /// </summary>
	    public string CommandLine => _batFilePath + " " + ApplyLogFilter(ArgumentLogFilter, _args);
	    /// <summary>
	    /// Consulted only when the exit code is non-zero and the known service message is absent;
	    /// left null, such runs count as failures.
	    /// </summary>
	    public Func<ProcessRunner.Results, bool> IsSuccessForNonZeroExitCode { get; set; }
		public Func<string, string> ArgumentLogFilter { get; set; }
		public Func<string, string> OutputLogFilter { get; set; }

	    public RabbitBatExecutor(string commandName, RabbitCommandEnvironment commandEnvironment, string batFileName, params string[] args)
	    {
		    Name = commandName ?? throw new ArgumentNullException(nameof(commandName));
		    _commandEnvironment = commandEnvironment ?? throw new ArgumentNullException(nameof(commandEnvironment));
		    _batFileName = batFileName ?? throw new ArgumentNullException(nameof(batFileName));
		    // The script path is RabbitPath\sbin\batFileName, fixed at construction.
		    _batFilePath = Path.Combine(_commandEnvironment.RabbitPath, "sbin", _batFileName);

		    // Each argument is quoted on its own and the results joined with spaces, so args a and
		    // "b c" become: a "b c".
		    _args = string.Join(" ", (args ?? throw new ArgumentNullException(nameof(args))).Select(QuoteForCreateProcess));
	    }

	    public ExecutionResult Execute()
        {
            if (Log.IsInfoEnabled)
                Log.InfoFormat("Running {0} with args: {1}", _batFileName, ApplyLogFilter(ArgumentLogFilter, _args));

            var options = new ProcessRunner.Options
            {
                FileName = _batFilePath,
                Arguments = _args,
                WaitForExit = true,
				OutputLogFilter = OutputLogFilter,
            };
            // Blocks until the script exits, because WaitForExit is set.
            var results = _commandEnvironment.ProcessRunner.Run(options);
            if (IsSuccess(results))
                return CreateExecutionResult(true, results);

            return CreateExecutionResult(false, results);            
        }

        private ExecutionResult CreateExecutionResult(bool isSuccessful, ProcessRunner.Results results)
        {
            return new ExecutionResult
            {
                IsSuccessful = isSuccessful,
                LastExitCode = results.ExitCode,
                StandardError = ApplyLogFilter(OutputLogFilter, results.StandardError),
                StandardOutput = ApplyLogFilter(OutputLogFilter, results.StandardOutput),
            };
        }

        private string ApplyLogFilter(Func<string, string> filter, string output)
        {
            if (filter == null)
                return output;

            return filter(output);
        }

        private bool IsSuccess(ProcessRunner.Results results)
        {
            // A non-zero exit still counts as success when stderr contains this exact service
            // message.
            if (results.ExitCode == 0 || results.StandardError.Contains("The service RabbitMQ is not an erlsrv controlled service."))
                return true;

            try
            {
                // A callback that throws is logged and treated as failure rather than propagated.
                return IsSuccessForNonZeroExitCode?.Invoke(results) == true;
            }
            catch (Exception ex)
            {
                Log.Error($"Unexpected output of command: {Name}", ex);
                return false;
            }
        }

        private static string QuoteForCreateProcess(string arg)
        {
            // Non-empty arguments without whitespace, quotes or a pipe pass unchanged; an empty
            // argument becomes "" so it still counts as an argument.
            if (arg.Length > 0 && arg.IndexOfAny(new[] { ' ', '\t', '\n', '\v', '\"', '|' }) == -1)
                return arg;

            var quoted = new StringBuilder();
            quoted.Append('\"');
            // Backslashes are counted rather than emitted at once, because how many to write
            // depends on the character after them.
            int numBackSlash = 0;
            foreach (char c in arg)
            {
                if (c == '\\')
                {
                    numBackSlash++;
                    continue;
                }

                // Example: the argument a\"b has one pending backslash before the quote, so it
                // becomes "a\\\"b".
                if (c == '\"')
                {
                    // We need to emit 2*n+1 backslashes to escape n backslashes followed by a quote.
                    quoted.Append('\\', numBackSlash * 2 + 1);
                    quoted.Append('\"');
                }
                else
                {
                    // Backslashes aren't special here.
                    quoted.Append('\\', numBackSlash);
                    quoted.Append(c);
                }
                // Any non-backslash ends the run, since only backslashes directly before a quote
                // or the closing quote are doubled.
                numBackSlash = 0;
            }

            // We need to emit an even number of backslashes to escape the ending quote.
            quoted.Append('\\', numBackSlash * 2);
            // Example: C:\my dir\ becomes "C:\my dir\\", so the trailing backslash does not escape
            // the closing quote.
            quoted.Append('\"');

            return quoted.ToString();
        }
    }
}
