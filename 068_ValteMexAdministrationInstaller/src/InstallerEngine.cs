/*
 * Decides which installation workflow the session starts with. Init treats the run as an injected
 * poller when the session options carry a main poller hostname or the online exe path contains a
 * fixed installer file name, then stores the workflow chosen by GetDefaultInstallationWorkflowType
 * on the session. For an injected poller the choice depends only on IsOrionInstalled; otherwise an
 * explicit workflow in the options wins, falling back to ExpressInstall or Upgrade.
 */
using Castle.Core.Internal;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Installer
{
	public class InstallerEngine : IInstallerEngine
	{
		private readonly IInstallationSession installationSession;
		private readonly ICurrentOrionConfiguration orionConfiguration;
		private readonly IOptions options;

		public InstallerEngine(IInstallationSession installationSession, ICurrentOrionConfiguration orionConfiguration, IOptions options)
		{
			Require.NotNull(installationSession, nameof(installationSession));
			Require.NotNull(orionConfiguration, nameof(orionConfiguration));
			Require.NotNull(options, nameof(options));

			this.installationSession = installationSession;
			this.orionConfiguration = orionConfiguration;
			this.options = options;
		}

		public void Init()
		{
			this.SetupInstallationWorkflow();
		}

		public InstallationWorkflow GetDefaultInstallationWorkflowType(bool isInjectedPoller)
		{
			try
			{
				// For an injected poller with nothing installed, the role is switched to a non-HA
				// main poller before Poller is returned; with an existing installation Upgrade is
				// chosen and the role is left alone.
				if (isInjectedPoller)
				{
					if (!orionConfiguration.IsOrionInstalled)
					{
						installationSession.ChangeInstallationRole(new ServerRole(OrionServerType.MainPoller, false));
					}

					return orionConfiguration.IsOrionInstalled
						       ? InstallationWorkflow.Upgrade
						       : InstallationWorkflow.Poller;
				}
			}
			catch (MainPollerConnectionFailedException)
			{
				// A failed main poller connection is recorded on the session but still yields the
				// same workflow as the normal injected path, so the exception does not escape.
				installationSession.GetPackagesFromInjectedMainAddressFailed = true;
				return orionConfiguration.IsOrionInstalled
					       ? InstallationWorkflow.Upgrade
					       : InstallationWorkflow.Poller;
			}

			if (options.WorkflowType.HasValue)
			{
				return options.WorkflowType.Value;
			}

			return !orionConfiguration.IsOrionInstalled
				       ? InstallationWorkflow.ExpressInstall
				       : InstallationWorkflow.Upgrade;
		}

		private void SetupInstallationWorkflow()
		{
			// The hostname comes from the session's Options, while the scalability check reads the
			// options injected into this engine.
			var isInjectedPoller = !this.installationSession.Options.MainPollerHostname.IsNullOrEmpty()
			                      || IsScalabilityEngineInstaller();
			this.installationSession.InstallationWorkflowType = GetDefaultInstallationWorkflowType(isInjectedPoller);
		}

		private bool IsScalabilityEngineInstaller()
		{
			return !this.options.OnlineExePath.IsNullOrEmpty() && this.options.OnlineExePath.Contains("ValteMex-Installer.exe");
		}
	}
}
