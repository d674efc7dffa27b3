/*
 * Combines several IRabbitBatExecutor steps into one executor: Execute runs them in array order
 * and merges their output into one result.
 */
using System;
using System.Linq;
using System.Text;
using ValteMex.Logging;

namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
    // Executes a sequence of commands in order, stopping at the first one that fails.
    internal class RabbitScriptExecutor : IRabbitBatExecutor
    {
        public RabbitScriptExecutor(string scriptName, params IRabbitBatExecutor[] commands)
        {
            Name = scriptName ?? throw new ArgumentNullException(nameof(scriptName));
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
        }
        
        private static readonly Log Log = new Log();
        private readonly IRabbitBatExecutor[] _commands;

        public string Name { get; }

        public string CommandLine =>
            string.Join(Environment.NewLine, _commands.Select(x => x.CommandLine));

        public ExecutionResult Execute()
        {
            var stdOut = new StringBuilder();
            var stdErr = new StringBuilder();
            
            // Starting as failed means an empty command array yields an unsuccessful result with a
            // default exit code.
            var res = new ExecutionResult{ IsSuccessful = false };

            // The index is one-based and only feeds the log message, e.g. "command 1/3".
            foreach ((var cmd, var index) in _commands.Select((cmd, i) => (cmd, i + 1)))
            {
                Log.DebugFormat("Executing script {0} command {1}/{2}: {3}", 
                    Name, index, _commands.Length, cmd.Name);
                
                res = cmd.Execute();
                
                // A line break separates outputs only once something has been collected, so an
                // empty first output adds no blank line.
                if (stdOut.Length > 0) stdOut.AppendLine();
                stdOut.Append(res.StandardOutput);
                
                if (stdErr.Length > 0) stdErr.AppendLine();
                stdErr.Append(res.StandardError);
                
                if (res.IsSuccessful == false) break;
            }
            
            // Success and exit code come from the last step run, while the output covers every
            // step run; a failure at step 2 of 3 skips step 3.
            return new ExecutionResult
            {
                IsSuccessful = res.IsSuccessful,
                LastExitCode = res.LastExitCode,
                StandardOutput = stdOut.ToString(),
                StandardError = stdErr.ToString(),
            };
        }
    }
}
