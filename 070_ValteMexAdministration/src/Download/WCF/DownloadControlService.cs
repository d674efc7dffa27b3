/*
 * Coordinates installer downloads for the servers of the current installation session, run from
 * the primary main poller and exposed as a WCF service. Most public entry points first reject
 * calls on a scalability engine or an unknown role. They then read the current session from the
 * repository, adjust its stage or type, and pass the chosen servers to the private StartDownload.
 * That method caps concurrent downloads, marks the overflow as queued, and starts one background
 * remote InitiateDownload per remaining server, each with a fresh authentication cookie. A shared
 * static lock serializes the select-and-start sequences of StartDownload,
 * StartDownloadOnQueuedServers and StartDownloadOnHost so they do not interleave.
 */
using ValteMex.Administration.AdminService;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.CentralizedUpgrade;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Exceptions;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Downloader;
using ValteMex.Administration.Installer;
using InstallationSession = ValteMex.Administration.Contract.AdminService.Session.InstallationSession;
using ValteMex.Administration.InstallExecutor.Exceptions;
using ValteMex.Administration.SystemInfoCollector;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Orion.Common;
using ValteMex.ReleaseManagement.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Web.Security;

namespace ValteMex.Administration.Download.WCF
{
	/// <summary>
	/// One instance serves every call and calls may run concurrently, so instance fields are only
	/// assigned in the constructor, and session changes that must not interleave are taken under
	/// lockObject. Exception details are included in faults returned to clients.
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true, UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
	public class DownloadControlService : IDownloadControlService
	{
		private readonly IInstallerMetadataProviderForSwa installerMetadataProvider;
		private readonly IDownloadTerminator downloadTerminator;
		private readonly IInstallerUpdateHandler installerUpdateHandler;
		private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
		private readonly IInstallationStateSupervisor installationStateSupervisor;
		private readonly IOrionServerTypeDetector orionServerTypeDetector;
		private readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory;
		private readonly IPreflightCheckDataProvider preflightCheckDataProvider;
		private readonly IInstallationSessionRepository sessionRepository;
		private readonly IServiceDownloadReporter serviceDownloadReporter;
		private readonly IOipHandler oipHandler;
		private readonly IPreflightActionsHandler preflightActionsHandler;
		private readonly IAuthenticationService authenticationService;
		private readonly IDownloaderControlSource downloaderControlSource;
		private readonly IServerCertificateUpgradeService certificateUpgradeService;

		private readonly ILogger logger;
		/// <summary>
		/// Static, so every caller in the process contends on the same monitor regardless of
		/// instance.
		/// </summary>
		private static readonly object lockObject = new object();
		/// <summary>
		/// Read once at construction, so a changed setting only takes effect in a new instance. A
		/// value below 1 means no configured cap, and StartDownload then uses the session's server
		/// count instead.
		/// </summary>
		private readonly int simultaneousDownloadsLimit;
		/// <summary>
		/// Source of the random bytes for download cookies; created once and reused by every
		/// SetDownloadCookie call.
		/// </summary>
		private readonly System.Security.Cryptography.RandomNumberGenerator cryptoRandomGenerator;

		/// <summary>
		/// Every dependency is checked for null before any field is assigned, so a missing
		/// registration fails at construction rather than on a later call. orionSettingsProvider is
		/// used only to read the download limit and is not kept.
		/// </summary>
		public DownloadControlService(
			IOrionServerTypeDetector orionServerTypeDetector,
			ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory,
			IPreflightCheckDataProvider preflightCheckDataProvider,
			IInstallationSessionRepository sessionRepository,
			IInstallerMetadataProviderForSwa installerMetadataProvider,
			IDownloadTerminator downloadTerminator,
			IInstallerUpdateHandler installerUpdateHandler,
			IMainPollerHostNameProvider mainPollerHostNameProvider,
			IInstallationStateSupervisor installationStateSupervisor,
			Func<Type, ILogger> loggerFactory,
			IServiceDownloadReporter serviceDownloadReporter,
			IOipHandler oipHandler,
			IPreflightActionsHandler preflightActionsHandler,
			IOrionSettingsProvider orionSettingsProvider,
			IAuthenticationService authenticationService,
			IDownloaderControlSource downloaderControlSource,
			IServerCertificateUpgradeService certificateUpgradeService)
		{
			Require.NotNull(installerMetadataProvider, "installerMetadataProvider");
			Require.NotNull(downloadTerminator, "downloadTerminator");
			Require.NotNull(installerUpdateHandler, "installerUpdateHandler");
			Require.NotNull(mainPollerHostNameProvider, "mainPollerHostNameProvider");
			Require.NotNull(installationStateSupervisor, "installationStateSupervisor");
			Require.NotNull(orionServerTypeDetector, "orionServerTypeDetector");
			Require.NotNull(swAdminInternalProxyFactory, "swAdminInternalProxyFactory");
			Require.NotNull(preflightCheckDataProvider, "preflightCheckDataProvider");
			Require.NotNull(sessionRepository, "sessionRepository");
			Require.NotNull(loggerFactory, "loggerFactory");
			Require.NotNull(serviceDownloadReporter, "serviceDownloadReporter");
			Require.NotNull(oipHandler, "oipHandler");
			Require.NotNull(preflightActionsHandler, "preflightActionsHandler");
			Require.NotNull(orionSettingsProvider, "orionSettingsProvider");
			Require.NotNull(authenticationService, "authenticationService");
			Require.NotNull(downloaderControlSource, "downloaderControlSource");
			Require.NotNull(certificateUpgradeService, "certificateUpgradeService");

			this.installerMetadataProvider = installerMetadataProvider;
			this.downloadTerminator = downloadTerminator;
			this.installerUpdateHandler = installerUpdateHandler;
			this.mainPollerHostNameProvider = mainPollerHostNameProvider;
			this.installationStateSupervisor = installationStateSupervisor;
			this.serviceDownloadReporter = serviceDownloadReporter;
			this.orionServerTypeDetector = orionServerTypeDetector;
			this.swAdminInternalProxyFactory = swAdminInternalProxyFactory;
			this.preflightCheckDataProvider = preflightCheckDataProvider;
			this.sessionRepository = sessionRepository;
			this.oipHandler = oipHandler;
			this.preflightActionsHandler = preflightActionsHandler;
			this.authenticationService = authenticationService;
			this.downloaderControlSource = downloaderControlSource;
			this.certificateUpgradeService = certificateUpgradeService;
			simultaneousDownloadsLimit = orionSettingsProvider.GetSimultaneousDownloadsLimit();
			cryptoRandomGenerator = System.Security.Cryptography.RandomNumberGenerator.Create();
			// The logger is keyed on the runtime type, so a subclass logs under its own type.
			logger = loggerFactory(GetType());
		}

		/// <summary>
		/// Moves the session to DownloadAndInstall, then, only if the main poller's download counts
		/// as completed, starts downloads on eligible scalability engines, subject to the
		/// simultaneous-download limit.
		/// </summary>
		public void StartDownload()
		{
			logger.Info("Starting download requested");

			// The role check sits outside the try, so a rejected call is not logged as a failed
			// download start.
			EnsureIsPrimaryMainPollerOrionServer();

			try
			{
				// This will block second request over service.
				// Second call will either start download on servers or do nothing.
				lock (lockObject)
				{
					InstallationSession session = sessionRepository.GetCurrent();
					logger.Debug($"Starting download. SessionId: {session.SessionId}");

					// The stage is set before the main-download check, so even the early return
					// below leaves the session in DownloadAndInstall.
					sessionRepository.SetStage(session.SessionId, InstallationSessionStage.DownloadAndInstall);

					if (!IsMainDownloadCompleted(session))
					{
						logger.Info("Download is not completed on main. Skipping start downloading on servers.");
						return;
					}

					// Candidates are updatable scalability engines not blocked by preflight checks
					// and not yet queued, finished or failed in Download. Engines that
					// StartDownloadOnHost marked Download/Running while main was not ready are
					// still included and get started here.
					var serversForDownloading = GetDownloadingNotStartedServers(GetAvailableServers(session)).ToArrayIfNeeded();
					StartDownload(session, serversForDownloading);
				}
			}
			catch (Exception ex)
			{
				logger.Error("Starting download failed.", ex);
				throw;
			}
		}

		/// <summary>
		/// Starts downloads for servers already in Download/Queued, still bounded by the limit,
		/// without changing the session stage. Servers that get no free slot stay queued.
		/// </summary>
		public void StartDownloadOnQueuedServers()
		{
			logger.Info("Starting download on queued servers requested");

			EnsureIsPrimaryMainPollerOrionServer();

			try
			{
				// This will block second request over service.
				// Second call will either start download on servers or do nothing.
				lock (lockObject)
				{
					InstallationSession session = sessionRepository.GetCurrent();

					if (!IsMainDownloadCompleted(session))
					{
						logger.Info("Download is not completed on main. Skipping start downloading on queued servers.");
						return;
					}

					// Queued servers come from the same eligibility filter as StartDownload, so a
					// server later blocked by a preflight check is not started here.
					var queuedServers = GetAvailableServers(session)
						.Where(x => x.Stage == OrionServerStage.Download && x.StageProgress == OrionServerStageProgress.Queued)
						.ToArrayIfNeeded();

					StartDownload(session, queuedServers);
				}
			}
			catch (Exception ex)
			{
				logger.Error("Starting download on queued servers failed.", ex);
				throw;
			}
		}

		/// <summary>
		/// Prepares and begins the main poller's part of the session. This path does not take
		/// lockObject, and it rejects only an Upgrade session already in DownloadAndInstall.
		/// </summary>
		public void StartDownloadOnMain()
		{
			logger.Info("Starting download on main requested");

			EnsureIsPrimaryMainPollerOrionServer();

			var session = sessionRepository.GetCurrent();
			EnsureSessionReadyForDownloading(session);

			// A Plan session becomes PreStage in the repository. The local session object keeps
			// its old type, but nothing below reads it.
			if (session.Type == InstallationSessionType.Plan)
			{
				logger.Info($"Detected {InstallationSessionType.Plan} session type. Setting to {InstallationSessionType.PreStage}.");
				sessionRepository.SetType(session.SessionId, InstallationSessionType.PreStage);
			}

			// A session already in DownloadAndInstall is left as it is, so repeated calls do not
			// reset server states.
			if (session.Stage == InstallationSessionStage.DownloadAndInstall)
			{
				logger.Debug($"Download already started!");
				return;
			}

			// An Updatable main poller needs no download, so configuration completion is reported
			// instead and no server states change.
			if (IsMainPollerUpToDate(session))
			{
				installationStateSupervisor.ReportMainPollerConfigurationCompleted();
			}
			else
			{
				sessionRepository.SetStage(session.SessionId, InstallationSessionStage.DownloadAndInstall);

				// Every server not already in the Download stage is marked Download/Running,
				// engines included. Engines marked this way are not contacted here; StartDownload
				// later treats them as not-started candidates.
				var serversForDownloading = session.OrionServers
					.Where(server => server.Stage != OrionServerStage.Download)
					.ToArrayIfNeeded();

				SetServersState(serversForDownloading, OrionServerStage.Download, OrionServerStageProgress.Running);

				var mainPollerHostName = mainPollerHostNameProvider.GetMainPollerHostName();
				// The host match is invariant-culture and case-insensitive, the same comparison
				// StartDownloadOnHost uses to find the server.
				if (serversForDownloading.Any(x => String.Equals(mainPollerHostName, x.Name, StringComparison.InvariantCultureIgnoreCase)))
				{
					StartDownloadOnHost(mainPollerHostName);
				}
			}

			logger.Info("Starting download on main invoked");
		}

		/// <summary>
		/// Starts the download for one named server. For the main poller, the cached installer is
		/// refreshed first, outside the lock; if that fails, the server is marked failed and the
		/// exception propagates.
		/// </summary>
		public void StartDownloadOnHost(string hostName)
		{
			logger.Info("Starting download on host " + hostName + " requested");

			EnsureIsPrimaryMainPollerOrionServer();
			UpdateCachedFalconOnMainPoller(hostName);

			// This will block second request over service.
			// Second call will either start download on servers or do nothing.
			lock (lockObject)
			{
				InstallationSession session = sessionRepository.GetCurrent();
				EnsureSessionReadyForDownloading(session);

				logger.Info($"Starting download for host {hostName}. SessionId: {session.SessionId}");

				// An unknown host name is an error rather than a no-op. The comparison ignores
				// case, so "NODE1" matches a server stored as "node1".
				var server = session.OrionServers.FirstOrDefault(x => x.Name.Equals(hostName, StringComparison.InvariantCultureIgnoreCase));

				if (server == null)
				{
					throw new OrionServerHostNameException("Cannot find server with the following host name: " + hostName);
				}

				// An engine requested before main has finished is only marked Download/Running as
				// a placeholder. StartDownload later picks it up through
				// GetDownloadingNotStartedServers.
				if (!IsMainDownloadCompleted(session) && server.IsScalabilityEngine())
				{
					logger.Info("Cannot start download on host " + hostName + " as main poller is not ready");
					SetServerState(server, OrionServerStage.Download, OrionServerStageProgress.Running);
					return;
				}

				// A server already downloading is skipped with a warning, so a duplicate request
				// does not open a second remote download.
				if (server.Stage == OrionServerStage.Download && server.StageProgress == OrionServerStageProgress.Running)
				{
					logger.Warn("Download is already running on server " + server.Name);
					return;
				}

				// Going through StartDownload applies the simultaneous limit, so this single
				// server may end up queued instead of started.
				StartDownload(session, new[] { server });
				logger.Info($"Starting download on host {hostName} for session with Id: {session.SessionId} invoked");
			}
		}

		/// <summary>
		/// Switches the session to PreStage, runs the preflight download actions and then clears
		/// the servers' preflight check results. Any exception is logged and swallowed, so the
		/// caller is never told of failure. This method does no role check.
		/// </summary>
		public void StartPreStaging()
		{
			try
			{
				var session = sessionRepository.GetCurrent();
				logger.Info($"Request Start Pre Staging in current session. SessionId: {session.SessionId}");

				if (session.Type.Equals(InstallationSessionType.Plan))
				{
					// The event fires only when leaving a Plan session, before the type is
					// overwritten below.
					oipHandler.SendEvent(OipStrings.MakePlanPreStagingStarted, $"SessionId = {session.SessionId}", true, true);
				}

				sessionRepository.SetType(session.SessionId, InstallationSessionType.PreStage);
				preflightActionsHandler.ExecutePreflightDownloadActions(session);
				preflightActionsHandler.ClearServersPreflightChecksResults(session.OrionServers);
			}
			catch (Exception e)
			{
				logger.Error("Start Pre Staging failed", e);
			}
		}

		/// <summary>
		/// Switches the session to Upgrade in the ConnectionCheck stage and resets every server for
		/// a fresh connection check. Failures are logged and swallowed. Once such a session reaches
		/// DownloadAndInstall, EnsureSessionReadyForDownloading rejects further download starts.
		/// </summary>
		public void StartUpgrade()
		{
			try
			{
				var session = sessionRepository.GetCurrent();
				logger.Info($"Request Start Upgrade in current session. SessionId: {session.SessionId}");

				// this is used to distinguish between upgrade started on first prestaging run and no prestaging run
				if (session.Type.Equals(InstallationSessionType.PreStage))
				{
					oipHandler.SendEvent(OipStrings.PreStagingUpgradeStarted, $"SessionId = {session.SessionId}", true, true);
				}

				sessionRepository.SetType(session.SessionId, InstallationSessionType.Upgrade);
				sessionRepository.SetStage(session.SessionId, InstallationSessionStage.ConnectionCheck);

				SetServersConnectionCheckState(session.OrionServers);
			}
			catch (Exception e)
			{
				logger.Error("Start Pre Staging failed", e);
			}
		}

		/// <summary>
		/// Looks up the host case-insensitively and delegates cancellation with the session id. No
		/// lock is taken and server state is not changed here.
		/// </summary>
		public void CancelDownloadOnHost(string hostName)
		{
			EnsureIsPrimaryMainPollerOrionServer();

			InstallationSession session = sessionRepository.GetCurrent();
			logger.Info($"Request download cancel for host {hostName}. SessionId: {session.SessionId}");

			var server = session.OrionServers.FirstOrDefault(x => x.Name.Equals(hostName, StringComparison.InvariantCultureIgnoreCase));

			if (server == null)
			{
				throw new OrionServerHostNameException("Cannot find server with name: " + hostName);
			}

			downloadTerminator.CancelDownload(server, session.SessionId);
		}

		/// <summary>
		/// Blocks only the combination Upgrade plus DownloadAndInstall. Plan and PreStage sessions
		/// pass in any stage, and a null session passes.
		/// </summary>
		private void EnsureSessionReadyForDownloading(InstallationSession session)
		{
			if (session != null && session.Type == InstallationSessionType.Upgrade && session.Stage == InstallationSessionStage.DownloadAndInstall)
			{
				throw new InvalidOperationException(
					$"Unable to start download because of session in invalid state. Stage: {InstallationSessionStage.DownloadAndInstall}; Type: {InstallationSessionType.Upgrade}");
			}
		}

		/// <summary>
		/// Runs only when hostName is the main poller; any other host returns at once. On failure,
		/// the main poller is marked failed in Download with the exception message and a failed
		/// progress report is published before rethrowing.
		/// </summary>
		private void UpdateCachedFalconOnMainPoller(string hostName)
		{
			if (String.Equals(mainPollerHostNameProvider.GetMainPollerHostName(), hostName, StringComparison.InvariantCultureIgnoreCase))
			{
				try
				{
					installerUpdateHandler.Update();
				}
				catch (Exception ex)
				{
					sessionRepository.UpdateOrionServer(hostName,
						(updatedServer) => updatedServer.SetServerFailedStage(OrionServerStage.Download, ex.Message));

					PublishCachedInstallerDownloadFail(ex);

					throw;
				}
			}
		}

		/// <summary>
		/// Reports a failed progress at 0 percent with the exception message and type, under a
		/// newly generated Guid.
		/// </summary>
		private void PublishCachedInstallerDownloadFail(Exception ex)
		{
			var progress = new Progress { Message = ex.Message, Percent = 0, Status = ProgressStatus.Failed };
			var errorReport = new Contract.AdminService.Session.ErrorReport { ErrorMessage = ex.Message, ExceptionType = ex.GetType().ToString() };
			serviceDownloadReporter.PublishDownloadProgress(progress, Guid.NewGuid(), 1, errorReport);
		}

		/// <summary>
		/// Returns OrionServers available for downloading
		/// </summary>
		/// <param name="session"></param>
		/// <returns></returns>
		private IReadOnlyCollection<InstallationSessionOrionServer> GetAvailableServers(InstallationSession session)
		{
			// The result is materialized with ToList, so the preflight-check provider is queried
			// once per server, not on every enumeration.
			var servers = session.OrionServers
				.Updatable()
				.Where(server => server.IsScalabilityEngine() && !preflightCheckDataProvider.IsBlockedByPreflightCheck(server))
				.ToList();

			return servers;
		}

		/// <summary>
		/// Returns Orion servers which scheduled for downloading but not started it yet
		/// </summary>
		/// <param name="servers"></param>
		/// <returns></returns>
		private static IEnumerable<InstallationSessionOrionServer> GetDownloadingNotStartedServers(IReadOnlyCollection<InstallationSessionOrionServer> servers)
		{
			var notStartedServers = servers.Where(server => server.Stage != OrionServerStage.Download ||
				(server.Stage == OrionServerStage.Download && (server.StageProgress == OrionServerStageProgress.Running || server.StageProgress == OrionServerStageProgress.NotStarted)));

			return notStartedServers;
		}

		/// <summary>
		///  Returns flag that main poller was downloaded or in case of standalone server - skipped without errors
		/// </summary>
		/// <param name="session"></param>
		/// <returns></returns>
		private bool IsMainDownloadCompleted(InstallationSession session)
		{
			var mainPollerServer = session.GetMainPollerServer();

			return mainPollerServer == null ||
				mainPollerServer.PreInstallState == OrionServerPreInstallState.Updatable ||
				mainPollerServer.Stage > OrionServerStage.Download ||
				(mainPollerServer.Stage == OrionServerStage.Download && mainPollerServer.StageProgress == OrionServerStageProgress.Finished);
		}

		/// <summary>
		/// Counts Download/Running servers in the given array. StartDownload passes every server in
		/// the session, not only the candidates.
		/// </summary>
		private int GetCurrentlyRunningDownloads(InstallationSessionOrionServer[] servers)
		{
			return servers.Count(x => x.Stage == OrionServerStage.Download && x.StageProgress == OrionServerStageProgress.Running);
		}

		/// <summary>
		/// Used only by StartDownloadOnMain. It dereferences GetMainPollerServer's result without a
		/// null check.
		/// </summary>
		private bool IsMainPollerUpToDate(InstallationSession session)
		{
			return session.GetMainPollerServer().PreInstallState == OrionServerPreInstallState.Updatable;
		}

		/// <summary>
		/// Splits candidates into those started now and those queued. Example: limit 3, one
		/// running, five candidates: Take(2) starts the first two and queues the other three. If
		/// running already meets the limit, Take receives zero or a negative count and returns
		/// nothing, so every candidate is queued.
		/// </summary>
		private void StartDownload(InstallationSession session, InstallationSessionOrionServer[] serversForDownloading)
		{
			Require.NotNull(serversForDownloading);

			logger.Debug($"Start Download called for {serversForDownloading.Length} servers.");

			int currentlyDownloadingCount = GetCurrentlyRunningDownloads(session.OrionServers.ToArrayIfNeeded());

			int maximumAllowedDownload = simultaneousDownloadsLimit;
			if (maximumAllowedDownload < 1)
			{
				logger.Debug($"Limit of simultaneously downloads is set to {simultaneousDownloadsLimit}. " +
					$"It will be set to {session.OrionServers.Count} as it is maximum available servers for downloading for now.");

				maximumAllowedDownload = session.OrionServers.Count;
			}
			else
			{
				logger.Debug($"Currently downloading running on {currentlyDownloadingCount} servers. Limit of simultaneously downloads {maximumAllowedDownload}.");
			}

			var serversToDownload = serversForDownloading.Take(maximumAllowedDownload - currentlyDownloadingCount).ToArrayIfNeeded();
			// Except keeps the candidates not taken, in their original order, dropping any
			// duplicates.
			var serversToEnqueue = serversForDownloading.Except(serversToDownload).ToArrayIfNeeded();

			if (serversToEnqueue.Any())
			{
				SetServersState(serversToEnqueue, OrionServerStage.Download, OrionServerStageProgress.Queued);
				logger.Debug($"Downloading for {serversToEnqueue.Length} servers queued.");
			}

			if (serversToDownload.Any())
			{
				// Servers are marked Running before the metadata fetch. If either step throws,
				// every server in this batch is marked failed and no background work starts.
				InstallerMetadataDto installerMetadata = null;
				try
				{
					logger.Info($"Starting downloading on {serversToDownload.Length} servers.");

					SetServersState(serversToDownload, OrionServerStage.Download, OrionServerStageProgress.Running);

					installerMetadata = installerMetadataProvider.GetInstallerMetadata();
				}
				catch (Exception ex)
				{
					serversToDownload.ForEach(s =>
						sessionRepository.UpdateOrionServer(s.Name, u => u.SetServerFailedStage(OrionServerStage.Download, ex.Message)));

					throw;
				}

				// Called once per batch, after the metadata is obtained and before any remote call
				// starts.
				downloaderControlSource.ResetForceFallback();

				serversToDownload.ForEach(server =>
				{
					// Writing the state again refreshes each server's KeepAlive just before its
					// background task is queued.
					SetServerState(server, OrionServerStage.Download, OrionServerStageProgress.Running);
					// The task is not awaited, so this method returns before any remote call
					// completes. Remote failures are recorded on the server and are not rethrown
					// to the caller.
					RunActionAsync(() =>
					{
						try
						{
							logger.Debug($"Starting download. SessionId: {session.SessionId}, OrionServer: '{server.Name}'");
							using (var downloadService = swAdminInternalProxyFactory.CreateDownloadServiceProxy(server.Name))
							{
								SetDownloadCookie(downloadService, server.Name);
								downloadService.InitiateDownload(session.SelectedProducts, installerMetadata);
							}
						}
						catch (Exception ex)
						{
							string errorMessage = $"Starting download failed. SessionId: {session.SessionId}, OrionServer: '{server.Name}'.";
							logger.Debug($"{errorMessage} Exception: {ex}");
							sessionRepository.UpdateOrionServer(server.Name,
								updatedServer => updatedServer.SetServerFailedStage(OrionServerStage.Download, errorMessage));
						}
					});
				});
			}
		}

		/// <summary>
		/// Builds a URL-safe cookie from 64 random bytes: Base64 gives 88 characters, two of them
		/// '=' padding, leaving 86 after trimming. The value is saved locally with a two-day expiry
		/// and sent to the remote server under the forms-authentication cookie name. Any failure is
		/// only logged, and the download still starts.
		/// </summary>
		private void SetDownloadCookie(IDownloadServiceProxy downloadService, string serverName)
		{
			try
			{
				var rnd = new byte[64];
				cryptoRandomGenerator.GetBytes(rnd);
				var value = Convert.ToBase64String(rnd).TrimEnd('=').Replace('+', '-').Replace('/', '_');
				// The expiry uses local time (DateTime.Now), unlike the UTC KeepAlive stamps
				// elsewhere.
				var expiry = DateTime.Now + TimeSpan.FromDays(2);
				authenticationService.SaveCookie(value, expiry);
				downloadService.SetDownloadCookie(FormsAuthentication.FormsCookieName, value, expiry);
				logger.DebugFormat("Set Download Cookie {0} for {1}", FormsAuthentication.FormsCookieName, serverName);
			}
			catch (Exception ex)
			{
				logger.WarnFormat("Cannot set Authentication Cookie for {0}. {1}", serverName, ex);
			}
		}

		/// <summary>
		/// Virtual so a subclass can change how per-server work is scheduled, for example running
		/// it inline.
		/// </summary>
		protected virtual Task RunActionAsync(Action action)
		{
			return Task.Run(action);
		}

		/// <summary>
		/// An undetectable role (null) is rejected just like a scalability engine, so only a
		/// detected primary main poller continues.
		/// </summary>
		private void EnsureIsPrimaryMainPollerOrionServer()
		{
			var serverRole = orionServerTypeDetector.GetOrionServerType();

			if (serverRole == null || serverRole.IsScalabilityEngine)
			{
				throw new IsNotPrimaryMainPollerOrionServerException();
			}
		}

		private void SetServersState(IEnumerable<InstallationSessionOrionServer> servers, OrionServerStage stage, OrionServerStageProgress progress)
		{
			servers.ForEach(x => SetServerState(x, stage, progress));
		}

		/// <summary>
		/// Mutates the passed object, stamps KeepAlive in UTC, and writes the whole server back
		/// through the repository.
		/// </summary>
		private void SetServerState(InstallationSessionOrionServer server, OrionServerStage stage, OrionServerStageProgress progress)
		{
			server.Stage = stage;
			server.StageProgress = progress;
			server.KeepAlive = DateTimeOffset.UtcNow;
			sessionRepository.UpdateOrionServer(server);
		}

		/// <summary>
		/// Clears each server's download, installation, message and preflight texts and moves it to
		/// ConnectionCheck. Excluded servers get Skipped and stay Excluded; all others get Running
		/// with PreInstallState reset to Unknown.
		/// </summary>
		private void SetServersConnectionCheckState(IEnumerable<InstallationSessionOrionServer> servers)
		{
			foreach (var server in servers)
			{
				bool isExcluded = IsServerExcluded(server.PreInstallState);
				server.Download = string.Empty;
				server.Installation = string.Empty;
				server.Message = string.Empty;
				server.PreflightChecks = string.Empty;
				server.Stage = OrionServerStage.ConnectionCheck;
				server.StageProgress = isExcluded
					? OrionServerStageProgress.Skipped
					: OrionServerStageProgress.Running;
				server.PreInstallState = isExcluded
					? OrionServerPreInstallState.Excluded
					: OrionServerPreInstallState.Unknown;
				server.KeepAlive = DateTimeOffset.UtcNow;
				sessionRepository.UpdateOrionServer(server);
			}
		}

		private bool IsServerExcluded(OrionServerPreInstallState state)
		{
			return state == OrionServerPreInstallState.Excluded ||
				state == OrionServerPreInstallState.Excluded;
		}
	}
}
