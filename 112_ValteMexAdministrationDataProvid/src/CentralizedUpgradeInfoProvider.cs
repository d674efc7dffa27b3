/*
 * Answers two questions about a centralized upgrade session by reading the current installation
 * session from the repository. IsSessionActive first rules out the server-move and engine-move
 * workflows of the injected session, then treats any current session as active. The per-server
 * check finds the host among the session's servers and relies on that server's own participation
 * test. Both members query the repository again on each call, and nothing is cached.
 */
using System;
using System.Linq;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders
{
	public class CentralizedUpgradeInfoProvider : ICentralizedUpgradeInfoProvider
	{
		private readonly IInstallationSessionRepository installationSessionRepository;
		private readonly IInstallationSession session;
		private readonly ILogger log;

		public CentralizedUpgradeInfoProvider(
			IInstallationSessionRepository installationSessionRepository,
			IInstallationSession session,
			Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(installationSessionRepository, nameof(installationSessionRepository));
			Require.NotNull(session, nameof(session));
			Require.NotNull(loggerFactory, nameof(loggerFactory));

			this.installationSessionRepository = installationSessionRepository;
			this.session = session;
			this.log = loggerFactory.Invoke(GetType());
		}

		public bool IsSessionActive
		{
			get 
			{
				// A move workflow reports no active session even when the repository holds a
				// current one.
				if (this.session.InstallationWorkflowType == InstallationWorkflow.ServerMove
					|| this.session.InstallationWorkflowType == InstallationWorkflow.EngineMove)
				{
					return false;
				}

				return this.installationSessionRepository.GetCurrent() != null;
			}
		}

		public bool IsServerParticipateInCentralizedUpgradeSession(string hostName)
		{
			InstallationSession installationSession = this.installationSessionRepository.GetCurrent();
			if (installationSession == null)
			{
				return false;
			}

			// The host name is compared case-insensitively and the first match wins. A host that
			// is not listed gives false.
			var installationSessionOrionServer = installationSession.OrionServers
				.FirstOrDefault(s => s.Name.Equals(hostName, StringComparison.InvariantCultureIgnoreCase));

			return installationSessionOrionServer != null && installationSessionOrionServer.IsServerInCuSession();
		}
	}
}
