/*
 * Adds process helpers: reading an exit code without throwing, formatting start settings as text,
 * and configuring and starting a wrapped process with a hidden window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using SystemInterface.Diagnostics;
using SystemWrapper.Diagnostics;

namespace ValteMex.Administration.Utils.Extensions
{
    public static class ProcessExtensions
    {
        public static int SafeGetExitCode(this Process process)
        {
            try
            {
                return process.ExitCode;
            }
            catch (InvalidOperationException)
            {
                // Reading ExitCode throws InvalidOperationException when the process has not
                // exited, so int.MinValue is returned as a marker that callers can tell apart from
                // real exit codes.
                return int.MinValue;
            }
        }

        public static string Dump(this ProcessStartInfo startInfo)
        {
            var args = new Dictionary<string, object>
            {
                { "FileName", startInfo.FileName },
                { "Arguments", startInfo.Arguments },
                { "CreateNoWindow", startInfo.CreateNoWindow },
                { "UseShellExecute", startInfo.UseShellExecute },
                { "RedirectStandardOutput", startInfo.RedirectStandardOutput },
                { "ENV:Path", startInfo.EnvironmentVariables["Path"] }
            };

            // Produces one tab-indented line per entry in insertion order, for example
            // "\tUseShellExecute: 'False'," followed by CRLF.
            return args
                .Aggregate(new StringBuilder(), (builder, pair) => builder.AppendFormat("\t{0}: '{1}',\r\n", pair.Key, pair.Value)).ToString();
        }

        public static IProcess StartProcessWithArgs(this IProcess process, string processName, string commandLine)
        {
            var startupInfo = new ProcessStartInfo
            {
                FileName = processName,
                Arguments = commandLine,
                WindowStyle = ProcessWindowStyle.Hidden,
                UseShellExecute = false
            };

            process.StartInfo = new ProcessStartInfoWrap(startupInfo);
            // The same settings go to both the wrapper and its underlying Process instance, so
            // both report the same file name and arguments.
            process.ProcessInstance.StartInfo = startupInfo;

            process.Start();
            return process;
        }
    }
}
