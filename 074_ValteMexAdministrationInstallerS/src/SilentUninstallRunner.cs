/*
 * Runs an uninstallation from the console and returns the process result. The steps run in a fixed
 * order. First the log location is switched. Then, unless the uninstall is forced, the warnings
 * from every registered IUninstallationWarning are gathered and passed for confirmation. Only
 * after that is console logging enabled and the uninstall started. A non-forced run ends by
 * waiting for input before returning.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor;
using ValteMex.Administration.InstallExecutor.UninstallationWarnings;
using ValteMex.Administration.Utils.Logger;
using ValteMex.Administration.Utils.System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Administration.Installer.Silent
{
    public class SilentUninstallRunner : ISilentUninstallRunner
    {
        private readonly IUninstallationManager uninstallationManager;
        private readonly ILogConfigurator logConfigurator;
        private readonly IUninstallationConfirmation uninstallationConfirmation;
        private readonly IOptions options;
        private readonly ILogLocation logLocation;
        private readonly IEnumerable<IUninstallationWarning> uninstallationWarnings;
        private readonly IConsoleWrapper consoleWrapper;

        public SilentUninstallRunner(IUninstallationManager uninstallationManager, 
            ILogConfigurator logConfigurator,
            IEnumerable<IUninstallationWarning> uninstallationWarnings,
            IUninstallationConfirmation uninstallationConfirmation, 
            IOptions options,
            ILogLocation logLocation, 
            IConsoleWrapper consoleWrapper)
        {
            Require.NotNull(uninstallationManager, nameof(uninstallationManager));
            Require.NotNull(logConfigurator, nameof(logConfigurator));
            Require.NotNull(uninstallationWarnings, nameof(uninstallationWarnings));
            Require.NotNull(uninstallationConfirmation, nameof(uninstallationConfirmation));
            Require.NotNull(options, nameof(options));
            Require.NotNull(logLocation, nameof(logLocation));
            Require.NotNull(consoleWrapper, nameof(consoleWrapper));

            this.uninstallationManager = uninstallationManager;
            this.logConfigurator = logConfigurator;
            this.uninstallationWarnings = uninstallationWarnings;
            this.uninstallationConfirmation = uninstallationConfirmation;
            this.options = options;
            this.logLocation = logLocation;
            this.consoleWrapper = consoleWrapper;
        }

        public int Uninstall(bool legacyOrion)
        {
            consoleWrapper.WriteLine("Uninstallation started");

            // Switched before any confirmation or uninstall step runs, so their log output goes to
            // the uninstall log location.
            logLocation.MoveToUninstallLogLocation();

            if (!options.ForcedUninstall)
            {
                // Each warning's message is read once here and the list is handed to the
                // confirmation step; the run goes on only if that call returns.
                List<string> messages = uninstallationWarnings.Select(x => x.GetMessage()).ToList();
                uninstallationConfirmation.ExitIfUninstallNotConfirmed(messages);
            }

            // Console log output starts here, after the confirmation prompt has been shown.
            logConfigurator.EnableConsoleAppender();
            uninstallationManager.Uninstall(legacyOrion: legacyOrion);

            if (!options.ForcedUninstall)
            {
                consoleWrapper.WriteLine("Press any key to exit");
                consoleWrapper.ReadLine();
            }

            // Returns 0 whatever the uninstall did, as long as no exception escaped.
            return 0;
        }
    }
}
