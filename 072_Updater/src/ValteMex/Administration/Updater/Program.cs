/*
 * Runs the updater in two processes. On a launch without the respawn marker, the program starts
 * its own executable again with the marker prepended and exits with code 0. The respawned process
 * drops the marker, parses the remaining arguments into UpdateParameters and runs an
 * UpdateExecutor built from hand-wired dependencies. In either stage, an exception thrown inside
 * the try block is logged and ends the process with exit code 1.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using ValteMex.Administration.InstallExecutor.Executors;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Logger;
using ValteMex.Administration.Utils.System;
using ValteMex.Administration.Utils.System.Management;
using ValteMex.Administration.WindowsServices;
using SystemWrapper.IO;

namespace ValteMex.Administration.Updater
{
    public class Program
    {
        /// <summary>
        /// Marker passed as the first argument of the respawned process; only an exact,
        /// case-sensitive match at index 0 counts.
        /// </summary>
        private const string RespawnArgument = "--respawn";
        private static readonly ValteMexLogAdapter logger = new ValteMexLogAdapter(typeof (Program));

        private static void Main(string[] args)
        {
            try
            {
                logger.Info("Updater started");
                // With no arguments, or any other first argument, this is the original launch, so
                // it respawns itself; the child always receives the marker first and skips this
                // branch.
                if (args.Length == 0 || args[0] != RespawnArgument)
                {
                    logger.Info("Missing --respawn param => Executing respawned process");
                    // Each original argument is re-quoted so that the child gets the same argument
                    // array after its command line is split again.
                    var processStartInfo = new ProcessStartInfo
                    {
                        FileName = Assembly.GetExecutingAssembly().Location,
                        Arguments = RespawnArgument + " " + string.Join(" ", args.Select(QuoteArgument))
                    };
                    Process.Start(processStartInfo);
                    logger.Info("Respawned process started with " + processStartInfo.Arguments);
                    logger.Info("Exiting original process");
                    // Exits at once with code 0 without waiting for the child, so this exit code
                    // says nothing about the outcome of the update.
                    Environment.Exit(0);
                }
                logger.Info("Starting respawned process");
                // Copies everything after the marker; here args[0] is the marker, so the length is
                // at least zero.
                var newArgs = new string[args.Length - 1];
                Array.Copy(args, 1, newArgs, 0, args.Length - 1);
                
                var updateParameters = new UpdateParameters();
                updateParameters.Load(newArgs);

                var updateExecutor = CreateUpdateExecutor();
                updateExecutor.Update(updateParameters.InstallerPath);
                logger.Info("Exiting updater");
            }
            catch (Exception ex)
            {
                logger.Error("Failed to update SWA service", ex);
                logger.Info("Exiting updater after fail");
                Environment.Exit(1);
            }
        }

        /// <summary>
        /// Applies the Windows command-line quoting rules: backslashes are doubled only before a
        /// quote or the closing quote, and each embedded quote gets one extra backslash. Example:
        /// C:\My Dir\ becomes "C:\My Dir\\", and say "a\" becomes "say \"a\\\"".
        /// </summary>
        private static string QuoteArgument(string argument)
        {
            if (argument == null)
            {
                // A null argument becomes an empty quoted pair, so it still takes a position in
                // the child's argument list.
                return "\"\"";
            }
            // Non-empty arguments without spaces, tabs or quotes pass through unchanged; an empty
            // string falls through and becomes "".
            if (argument.Length > 0 && argument.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
            {
                return argument;
            }
            var builder = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in argument)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                // Pending backslashes are written literally before an ordinary character; before a
                // quote they are doubled, plus one more to escape the quote itself.
                builder.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                builder.Append(c);
                backslashes = 0;
            }
            // Trailing backslashes are doubled so the closing quote is not read as escaped.
            builder.Append('\\', backslashes * 2);
            builder.Append('"');
            return builder.ToString();
        }

        /// <summary>
        /// Builds the object graph by hand; one LoggerFactory instance is shared by the installer,
        /// the service controller and the executor.
        /// </summary>
        private static UpdateExecutor CreateUpdateExecutor()
        {
            var logRoller = new LogRoller();
            var logFilePathProvider = new LogFilePathProvider(logRoller);
            var loggerFactory = new LoggerFactory();
            var fileInfoFactory = new FileInfoFactory();
            var processProvider = new ProcessProvider();
            var swaMsiInstaller = new SwaMsiInstaller(logFilePathProvider, loggerFactory, processProvider);
            var processStatics = new ProcessStatics();
            var serviceControllerFactory = new ServiceControllerFactory();
            var managementObjectFactory = new ManagementObjectFactory();
            var serviceRestartControllerFactory = new ServiceRestartControllerFactory();
            var windowsServiceController = new WindowsServiceController(serviceControllerFactory, serviceRestartControllerFactory, managementObjectFactory, processStatics, loggerFactory);
            var updateExecutor = new UpdateExecutor(swaMsiInstaller, windowsServiceController, loggerFactory, fileInfoFactory);
            return updateExecutor;
        }
    }
}
