/*
 * Lets one preflight check run at a time and relays its progress to the diagnostics reporter.
 * StartPreflightCheck asks the client for a stream over all tests and subscribes to it; the
 * callbacks forward progress and clear the running flag when the stream ends, and Cancel stops the
 * client and drops the subscription. Every read or change of the flag and the subscription happens
 * under syncRoot.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
	public class DiagnosticsManager : IDiagnosticsManager
	{
		private readonly IDiagnosticsClient client;
		private readonly IDiagnosticsReporter diagnosticsReporter;
		private readonly ITranslator translator;

		private bool isPreflightCheckRunning;
		private IDisposable subscription;
		private readonly object syncRoot = new object();

		public DiagnosticsManager(IDiagnosticsClient client, IDiagnosticsReporter diagnosticsReporter, ITranslator translator)
		{
			Require.NotNull(translator, nameof(translator));
			Require.NotNull(diagnosticsReporter, nameof(diagnosticsReporter));
			Require.NotNull(client, nameof(client));

			this.client = client;
			this.diagnosticsReporter = diagnosticsReporter;
			this.translator = translator;
		}

		public IObservable<DiagnosticsProgress> StartPreflightCheck(InstallChainModel installChain)
		{
			lock (syncRoot)
			{
				if (!isPreflightCheckRunning)
				{
					// Earlier results are cleared only when a new check starts; a call rejected
					// because a check is already running keeps the running check's results.
					diagnosticsReporter.ClearPreflightCheckResults();
					IObservable<DiagnosticsProgress> progressObservable = client.GetPreflightCheckResults(installChain, PreflightCheckScope.AllTests);
					// The flag is set before Subscribe, so callbacks arriving during Subscribe
					// already see a running check.
					isPreflightCheckRunning = true;
					subscription = progressObservable.Subscribe(OnNext, OnError, OnCompleted);
					return progressObservable;
				}

				// A rejected start reports Failed at 100% and returns a stream with a single
				// default value rather than an empty one.
				diagnosticsReporter.PublishPreflightProgress(GetStatus(ProgressStatus.Failed, translator.Translate("Preflight check already running"), 100));
				return Observable.Empty<DiagnosticsProgress>()
					.DefaultIfEmpty();
			}
		}

		/// <summary>
		/// Does nothing when no check runs; otherwise it cancels the client's run, drops the
		/// subscription so no later callback arrives through it, and publishes Aborted before
		/// clearing the flag.
		/// </summary>
		public void Cancel()
		{
			lock (syncRoot)
			{
				if (isPreflightCheckRunning)
				{
					client.Cancel();
					subscription.Dispose();
					diagnosticsReporter.PublishPreflightProgress(GetStatus(ProgressStatus.Aborted, "Preflight checks canceled", 100));
					isPreflightCheckRunning = false;
				}
			}
		}

		/// <summary>
		/// Progress that arrives after Cancel or an error has cleared the flag is dropped.
		/// </summary>
		private void OnNext(DiagnosticsProgress progress)
		{
			lock (syncRoot)
			{
				if (isPreflightCheckRunning)
				{
					diagnosticsReporter.PublishPreflightProgress(progress);
				}
			}
		}

		private void OnError(Exception err)
		{
			lock (syncRoot)
			{
				diagnosticsReporter.PublishPreflightProgress(GetStatus(ProgressStatus.Failed, err.Message, 100));
				isPreflightCheckRunning = false;
				// Disposed under the lock, so a check started right after the reset keeps its own
				// subscription; if the callback fires during Subscribe, subscription still holds null
				// or the previous check's.
				subscription?.Dispose();
			}
		}

		/// <summary>
		/// Succeeded is published without the lock and without checking the flag; only the flag
		/// reset and disposal are locked.
		/// </summary>
		private void OnCompleted()
		{
			diagnosticsReporter.PublishPreflightProgress(GetStatus(ProgressStatus.Succeeded, translator.Translate("Preflight check completed"), 100));
			
			lock (syncRoot)
			{
				isPreflightCheckRunning = false;
				subscription?.Dispose();
			}
		}

		private DiagnosticsProgress GetStatus(ProgressStatus status, string message, int percent)
		{
			return new DiagnosticsProgress
			{
				Message = message,
				Status = status,
				Percent = percent
			};
		}
	}
}
