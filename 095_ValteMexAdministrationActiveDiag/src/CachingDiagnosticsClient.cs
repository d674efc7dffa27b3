/*
 * Wraps a diagnostics client and caches the results of one preflight run, so later queries can
 * read them without running the checks again. Starting a run records the install chain, resets the
 * issue list and subscribes handlers. These handlers store each non-null progress report and set a
 * final progress when the run completes or fails. The query methods start a run and block until it
 * ends only when no run has been started yet; otherwise they return whatever has been gathered so
 * far. The first run's scope therefore decides what every later query sees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Valtemex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ValteMex.Administration.ActiveDiagnosticsManager
{
    public class CachingDiagnosticsClient : ICachingDiagnosticsClient, IDiagnosticsClient
    {
        private readonly IDiagnosticsClient wrappedDiagnosticsClient;
        private readonly ITranslator translator;
        private readonly ILogger logger;
        /// <summary>
        /// Null until the first run starts. AssureCompletedPreflightCheck uses this as its marker
        /// for whether a run must be started.
        /// </summary>
        private List<DiagnosticsProgress> customerIssues;
        private DiagnosticsProgress finalProgress;
        private IDisposable subscription;
        private InstallChainModel installChainModel;

        public CachingDiagnosticsClient(IDiagnosticsClient wrappedDiagnosticsClient,
            ITranslator translator,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(wrappedDiagnosticsClient, nameof(wrappedDiagnosticsClient));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            this.wrappedDiagnosticsClient = wrappedDiagnosticsClient;
            this.translator = translator;
            logger = loggerFactory(GetType());
        }

        /// <summary>
        /// Reads only what is already cached and never starts a run.
        /// </summary>
        public bool HasErrors => CachedIssues.Any(i => i.IsKnownUpgradeIssue);

        /// <summary>
        /// Reports whose issue array is null are skipped rather than flattened.
        /// </summary>
        public IEnumerable<ICustomerIssue> CachedIssues => customerIssues.Where(d => d.CustomerIssues != null).SelectMany(d => d.CustomerIssues);

        /// <summary>
        /// Every call starts a fresh run, replacing the cached list, and hands the caller the
        /// wrapped client's observable.
        /// </summary>
        public IObservable<DiagnosticsProgress> GetPreflightCheckResults(InstallChainModel installChain, PreflightCheckScope scope)
        {
            return StartPreflightCheck(installChain, scope);
        }

        public void Cancel()
        {
            wrappedDiagnosticsClient.Cancel();
        }

        public IEnumerable<ICustomerIssue> GetAllCustomerIssues(InstallChainModel installChain)
        {
            AssureCompletedPreflightCheck(installChain, PreflightCheckScope.AllTests);
            return customerIssues.Where(ci => ci.CustomerIssues != null).SelectMany(ci => ci.CustomerIssues);
        }

        public IEnumerable<ICustomerIssue> GetActiveDiagnosticsCustomerIssues(InstallChainModel installChain)
        {
            // If a run already exists, its results are returned as they are, even when that run
            // used the AllTests scope.
            AssureCompletedPreflightCheck(installChain, PreflightCheckScope.ActiveDiagnosticsTests);
            return customerIssues.Where(ci => ci.CustomerIssues != null).SelectMany(ci => ci.CustomerIssues);
        }

        public DiagnosticsProgress GetFinalProgress(InstallChainModel installChain)
        {
            AssureCompletedPreflightCheck(installChain, PreflightCheckScope.AllTests);
            return finalProgress;
        }

        public InstallChainModel GetPreviousInstallChainModel()
        {
            return installChainModel;
        }

        private void AssureCompletedPreflightCheck(InstallChainModel installChain, PreflightCheckScope scope)
        {
            if (customerIssues != null)
            {
                return;
            }

            var observable = StartPreflightCheck(installChain, scope);
            try
            {
                // DefaultIfEmpty keeps ToTask from failing when the sequence completes with no
                // items. Errors are swallowed here because HandleError has already recorded a
                // Failed final progress.
                observable.DefaultIfEmpty().ToTask().Wait();
            }
            catch
            {
                // ignored
            }
        }

        private IObservable<DiagnosticsProgress> StartPreflightCheck(InstallChainModel installChain, PreflightCheckScope scope)
        {
            installChainModel = installChain;
            customerIssues = new List<DiagnosticsProgress>();
            var observable = wrappedDiagnosticsClient.GetPreflightCheckResults(installChain, scope);
            // The subscription is kept so that either terminal handler can dispose it.
            subscription = observable
                .Subscribe(
                    HandleDiagnosticProgress,
                    HandleError,
                    HandleFinish);
            return observable;
        }

        private void HandleDiagnosticProgress(DiagnosticsProgress progress)
        {
            if (progress != null)
            {
                customerIssues.Add(progress);
            }
        }

        private void HandleFinish()
        {
            finalProgress = GetFinalProgress(customerIssues);
            DisposeSubscription();
        }

        /// <summary>
        /// The last report is taken as final. For example, after reports at 30, 60 and 100 percent,
        /// the 100 percent report is returned. With no reports, a synthesized Succeeded result at
        /// 100 percent with an empty issue array is used instead.
        /// </summary>
        private DiagnosticsProgress GetFinalProgress(List<DiagnosticsProgress> issues)
        {
            if (issues.Any())
            {
                return issues.Last();
            }

            string progressMessage = translator.Translate("Preflight check did not return any issues");
            return CreateFinalProgress(ProgressStatus.Succeeded, progressMessage);
        }

        private void HandleError(Exception exception)
        {
            logger.Error("Error during gathering preflight check results", exception);
            string errorMessage = $"{translator.Translate("Error")}: {exception.Message}";
            // A failed run still ends at 100 percent. Its text is the translated word "Error"
            // followed by the exception message.
            finalProgress = CreateFinalProgress(ProgressStatus.Failed, errorMessage);
            DisposeSubscription();
        }

        private DiagnosticsProgress CreateFinalProgress(ProgressStatus status, string message)
        {
            return new DiagnosticsProgress
            {
                Status = status,
                Percent = 100,
                CustomerIssues = new ICustomerIssue[0],
                Message = message,
            };
        }

        private void DisposeSubscription()
        {
            subscription?.Dispose();
            subscription = null;
        }
    }
}
