/*
 * Reacts to preflight check results stored as JSON on each server of an installation session. At
 * construction, a table maps translated issue names to handlers. ExecutePreflightDownloadActions
 * deserializes each server's results and runs the first handler, in dictionary order, whose name
 * matches a reported customer issue. The one handler registered, FailDownload, marks the download
 * stage failed and saves the server. ClearServersPreflightChecksResults empties and saves the
 * results of the given servers.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.CentralizedUpgrade
{
	public class PreflightActionsHandler : IPreflightActionsHandler
	{
		private readonly ITranslator translator;
		private readonly IInstallationSessionRepository sessionRepository;
		private readonly ILogger logger;

		public PreflightActionsHandler(ITranslator translator, IInstallationSessionRepository sessionRepository, Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(translator, "translator");
			Require.NotNull(sessionRepository, "sessionRepository");

			this.translator = translator;
			this.sessionRepository = sessionRepository;
			this.logger = loggerFactory(GetType());

			// This must run after translator is assigned, because the keys are translated strings.
			InitActions();
		}

		/// <summary>
		/// Keys are compared with the dictionary's default ordinal comparer, and Add throws if a
		/// translated name is added twice.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<string, Action<InstallationSession, InstallationSessionOrionServer, string>> preflightsWithActions =
			new System.Collections.Generic.Dictionary<string, Action<InstallationSession, InstallationSessionOrionServer, string>>();

		private void InitActions()
		{
			preflightsWithActions.Add(translator.Translate("Not enough free disk space"), FailDownload);
		}

		public void ExecutePreflightDownloadActions(InstallationSession session)
		{
			var converter = new ActiveDiagnosticsManager.DiagnosticsProgressJsonConverter();

			foreach (var server in session.OrionServers)
			{
				try
				{
					// Servers with no stored results are skipped.
					if (server.PreflightChecks.IsNullOrEmpty())
					{
						continue;
					}

					var progress = JsonConvert.DeserializeObject<ActiveDiagnosticsManager.DiagnosticsProgress>(server.PreflightChecks, converter);

					var issues = progress.CustomerIssues;

					foreach (var action in preflightsWithActions)
					{
						// Issue names must equal the translated key exactly, including case.
						var customerIssue = issues.FirstOrDefault(issue => issue.Name.Equals(action.Key));
						if (customerIssue != null)
						{
							action.Value(session, server, customerIssue.Description);
							// The break limits each server to at most one action.
							break;
						}
					}
				}
				catch (Exception ex)
				{
					// An error on one server, such as malformed JSON, is logged with its message
					// only, and the loop goes on to the next server.
					logger.Error("Error in HandlePreflightChecks: " + ex.Message);
				}
			}
		}

		public void ClearServersPreflightChecksResults(System.Collections.Generic.IEnumerable<InstallationSessionOrionServer> servers)
		{
			foreach (var server in servers)
			{
				server.PreflightChecks = string.Empty;
				sessionRepository.UpdateOrionServer(server);
			}
		}

		private void FailDownload(InstallationSession session, InstallationSessionOrionServer server, string preflightDescription)
		{
			// Sessions of type None are left untouched, including their stored preflight results.
			if (session.Type != InstallationSessionType.None)
			{
				logger.Info("Failing download on " + server.Name + " because of: " + preflightDescription);
				server.SetServerStage(OrionServerStage.Download, OrionServerStageProgress.Failed);
				server.Message = preflightDescription;
				// With the results emptied, a later ExecutePreflightDownloadActions call skips
				// this server.
				server.PreflightChecks = string.Empty;
				sessionRepository.UpdateOrionServer(server);
			}
		}
	}
}
