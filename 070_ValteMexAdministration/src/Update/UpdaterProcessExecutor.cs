/*
 * Launches the updater from its copied location, passing the installer path as a command-line
 * argument. Start calls CreateCopy first and then starts a process built through IProcessProvider
 * with FileName set to UpdaterCopyPath. This order is needed because the executable exists at that
 * path only after the copy. The method returns once the process has started, without waiting for
 * it to exit.
 */
namespace ValteMex.Administration.Update
{
    using System;
    using System.Diagnostics;
    using Contract.Logger;
    using Contract.Utils;
    using global::ValteMex.Administration.Utils;
    using global::ValteMex.Administration.Utils.System;

    public interface IUpdaterProcessExecutor
    {
        void Start(string swaMsiInstallerPath);
    }

    public class UpdaterProcessExecutor : IUpdaterProcessExecutor
    {
        private readonly ILogger logger;
        private readonly IProcessProvider processProvider;
        private readonly IUpdaterCopyHandler updaterCopyHandler;

        public UpdaterProcessExecutor(Func<Type, ILogger> loggerFactory, IProcessProvider processProvider,
            IUpdaterCopyHandler updaterCopyHandler)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(processProvider, nameof(processProvider));
            Require.NotNull(updaterCopyHandler, nameof(updaterCopyHandler));

            this.processProvider = processProvider;
            this.updaterCopyHandler = updaterCopyHandler;
            logger = loggerFactory(GetType());
        }

        public void Start(string swaMsiInstallerPath)
        {
            updaterCopyHandler.CreateCopy();
            StartUpdaterProcess(swaMsiInstallerPath);
        }

        private void StartUpdaterProcess(string swaMsiInstallerPath)
        {
            var updaterProcess = CreateUpdaterProcess(swaMsiInstallerPath);
            // The full command line is logged before starting, so a failing launch still leaves
            // the attempted command in the log.
            logger.Info($"Starting updater process. Running: {updaterProcess.StartInfo.FileName} {updaterProcess.StartInfo.Arguments}");
            updaterProcess.Start();
            logger.Info("Updater process started.");
        }

        private IProcess CreateUpdaterProcess(string swaMsiInstallerPath)
        {
            var process = processProvider.CreateProcess();
            process.StartInfo = GetStartInfo(swaMsiInstallerPath);
            return process;
        }

        private ProcessStartInfo GetStartInfo(string swaMsiInstallerPath)
        {
            var arguments = GetArguments(swaMsiInstallerPath);

            return new ProcessStartInfo
            {
                FileName = updaterCopyHandler.UpdaterCopyPath,
                Arguments = arguments
            };
        }

        private string GetArguments(string swaMsiInstallerPath)
        {
            // Null becomes an empty string, giving /InstallerPath="", and each double quote is
            // written as \" so it does not end the quoted value; C:\a "b".msi becomes
            // /InstallerPath="C:\a \"b\".msi".
            var escapedPath = (swaMsiInstallerPath ?? string.Empty).Replace("\"", "\\\"");
            return $"/InstallerPath=\"{escapedPath}\"";
        }
    }
}
