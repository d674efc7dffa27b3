/*
 * Runs the patcher executable from a Patcher folder beside this assembly to register an MSI
 * upgrade, waits for it to finish and reports the outcome as a boolean. If the process cannot be
 * started, the failure is logged and the method returns false; otherwise only exit code 0 counts
 * as success.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;

using ValteMex.Logging;

namespace ValteMex.Administration.AdminService
{
    internal class SelfUpdater : ISelfUpdater
    {
        private static readonly Log log = new Log();

        public bool RunUpgrade(string fullPathToMsi)
        {
            var updaterPath = Path.GetDirectoryName(Assembly.GetAssembly(GetType()).Location) + @"\Patcher\ValteMex.Patcher.exe";

            // The MSI path is wrapped in quotes so that a path containing spaces reaches the
            // patcher as a single argument.
            var startInfo = new ProcessStartInfo(updaterPath, "-RegisterUpgrade \"" + fullPathToMsi + "\"");

            log.InfoFormat("Starting '{0}' with arguments '{1}'", startInfo.FileName, startInfo.Arguments);

            Process process;
            try
            {
                process = Process.Start(startInfo);
            }
            catch (System.Exception ex)
            {
                log.ErrorFormat("Cannot start '{0} {1}'. Exception: {2}", startInfo.FileName, startInfo.Arguments, ex);
                return false;
            }

            // Blocks the calling thread until the patcher exits, with no timeout.
            process.WaitForExit();

            log.InfoFormat("Process '{0} {1}'exited with code {2}", startInfo.FileName, startInfo.Arguments, process.ExitCode);

            return process.ExitCode == 0;
        }
    }
}
