/*
 * Kills the installer client and ConfigurationWizard processes by name through IProcessStatics.
 * Terminate reports true only if neither kill call threw; each failure is logged with the process
 * name.
 */
namespace ValteMex.Administration
{
    using System;
    using Contract.Logger;
    using Contract.Utils;
    using ValteMex.Administration.Utils.System;

    public class UpgradeProcessTerminator : IUpgradeProcessTerminator
    {
        private const string InstallerProcessName = "ValteMex.Administration.Client";
        private const string CwProcessName = "ConfigurationWizard";

        private readonly ILogger logger;
        private readonly IProcessStatics processStatics;

        public UpgradeProcessTerminator(Func<Type, ILogger> loggerFactory, IProcessStatics processStatics)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            this.processStatics = processStatics;

            logger = loggerFactory(GetType());
        }

        public bool Terminate()
        {
            // Both results are taken before they are combined, so the second kill is tried even
            // when the first fails.
            var siTerminationSucceed = this.TerminateProcessByNameIfExists(InstallerProcessName);
            var cwTerminationSucceed = this.TerminateProcessByNameIfExists(CwProcessName);

            return siTerminationSucceed && cwTerminationSucceed;
        }

        protected virtual bool TerminateProcessByNameIfExists(string processName)
        {
            try
            {
                processStatics.KillProcessByName(processName);
                return true;
            }
            catch (Exception ex)
            {
                logger.Error($"Failed terminating process {processName}: {ex.Message}");
                return false;
            }
        }
    }
}
