/*
 * Runs preflight diagnostic suites against a filtered install chain and reports them as an
 * observable stream of DiagnosticsProgress. A subscription calls DoGetResults, which picks the
 * suites from the session options and the scope and hands them to RunSuites. RunSuites starts
 * every suite on the thread pool, and each suite's continuation, GetIssues, counts it, logs and
 * tallies its issues and emits progress; after all of them finish, the stream completes. One
 * CancellationTokenSource field, swapped by Cancel and after each run, stops suites not yet
 * started and continuations not yet run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
	public class DiagnosticsClient : IDiagnosticsClient
	{
		public DiagnosticsClient(
			ActiveDiagnosticsContractResolver activeDiagnosticsContractResolver,
			AuxiliarySuiteRepository auxiliarySuiteRepository,
			IScheduler scheduler,
			ITranslator translator,
			ISessionStore sessionStore,
			IOipHandler oipHandler,
			IInstallChainFilter installChainFilter,
			Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(translator, "translator");
			Require.NotNull(scheduler, "scheduler");
			Require.NotNull(loggerFactory, "loggerFactory");
			Require.NotNull(activeDiagnosticsContractResolver, "activeDiagnosticsContractResolver");
			Require.NotNull(auxiliarySuiteRepository, "auxiliarySuiteRepository");
			Require.NotNull(sessionStore, "sessionStore");
			Require.NotNull(oipHandler, "oipHandler");
			Require.NotNull(installChainFilter, "installChainFilter");

			this.activeDiagnosticsContractResolver = activeDiagnosticsContractResolver;
			this.auxiliarySuiteRepository = auxiliarySuiteRepository;
			this.scheduler = scheduler;
			this.translator = translator;
			this.sessionStore = sessionStore;
			this.oipHandler = oipHandler;
			this.installChainFilter = installChainFilter;

			logger = loggerFactory.Invoke(GetType());
		}

		/// <summary>
		/// Filtering happens at call time, not at subscription, and the Cancel call stops any run
		/// still going before this one is built.
		/// </summary>
		public virtual IObservable<DiagnosticsProgress> GetPreflightCheckResults(InstallChainModel installChain, PreflightCheckScope scope)
		{
			Require.NotNull(installChain, nameof(installChain));
			Cancel();

			IEnumerable<InstallChainItem> filteredInstallChain = installChainFilter.Filter(installChain.InstallChain);
			var filteredInstallChainModel = new InstallChainModel {InstallChain = filteredInstallChain};

			// Nothing runs until the first subscription; SubscribeOn moves the blocking
			// DoGetResults onto the scheduler, and Publish with RefCount lets overlapping
			// subscribers share one run. Disposing a subscription only logs, so a run stops only
			// through Cancel.
			return Observable
				.Create((IObserver<DiagnosticsProgress> statusObserver) =>
				{
					DoGetResults(filteredInstallChainModel, scope, statusObserver);
					return Disposable.Create(() => { logger.Debug("DiagnosticsClient Observer has unsubscribed"); });
				})
				.Publish()
				.RefCount()
				.SubscribeOn(scheduler);
		}

		public void Cancel()
		{
			logger.Info("Cancelling preflight checks");
			// The old source is cancelled but not disposed, because tasks that already hold it
			// still read its token and only see its cancelled state.
			cts.Cancel();
			cts = new CancellationTokenSource();
		}

		internal void DoGetResults(InstallChainModel installChain, PreflightCheckScope scope, IObserver<DiagnosticsProgress> statusObserver)
		{
			errorsCount = 0;
			warningsCount = 0;
			// Cancel may swap the field while this run goes on, so the run keeps its own source.
			CancellationTokenSource runCts = cts;

			bool preflightCheckDisabled = sessionStore.GetInstallerSession().Options.IsPreFlightCheckDisabled;
			try
			{
				// With preflight checks disabled only the mandatory auxiliary suites run, without
				// creating an Active Diagnostics contract or sending the initializing status.
				if (preflightCheckDisabled)
				{
					IActiveDiagnosticsSuiteContract[] mandatorySuites = auxiliarySuiteRepository.GetMandatorySuites(installChain).ToArrayIfNeeded();
					RunSuites(statusObserver, mandatorySuites, runCts);
				}
				else
				{
					statusObserver.OnNext(CreateStatus(ProgressStatus.Running, translator.Translate("Initializing Active Diagnostics")));
					using (IActiveDiagnosticsContract activeDiagnosticsContract = activeDiagnosticsContractResolver.CreateContract(installChain))
					{
						IActiveDiagnosticsSuiteContract[] suites;
						// AllTests adds the auxiliary suites; Union drops any that compare equal
						// to a contract suite under default equality, so a suite present in both
						// runs once.
						if (scope == PreflightCheckScope.AllTests)
						{
							suites = activeDiagnosticsContract.Suites
								.Union(auxiliarySuiteRepository.GetAllSuites(installChain)).ToArray();
						}
						else
						{
							suites = activeDiagnosticsContract.Suites.ToArray();
						}

						RunSuites(statusObserver, suites, runCts);
					}
				}
			}
			catch (Exception ex)
			{
				// Failures that RunSuites does not handle itself, such as reading the session or
				// creating the contract, end the stream with an error and cancel this run's source
				// before it is disposed.
				string message = translator.Translate("Could not start Active Diagnostics");
				logger.Error(message, ex);
				statusObserver.OnError(new InvalidOperationException(message, ex));
				runCts.Cancel();
			}
			finally
			{
				// A fresh source is created after every run, so a later run never starts already
				// cancelled; one that Cancel already put in place for a newer run is kept.
				runCts.Dispose();
				if (cts == runCts)
				{
					cts = new CancellationTokenSource();
				}
			}
		}

		private void RunSuites(IObserver<DiagnosticsProgress> statusObserver, IActiveDiagnosticsSuiteContract[] suites, CancellationTokenSource cts)
		{
			try
			{
				allTasksCount = suites.Length;
				statusObserver.OnNext(CreateStatus(ProgressStatus.Running, translator.Translate("Discovered {0} tests", allTasksCount)));
				logger.Info($"Discovered {allTasksCount} tests");

				completedTasksCount = 0;

				// All suites start at once; each element is the continuation task, and WaitAll on
				// it returns only after that suite has run and its issues have been reported.
				Task<Task<IDiagnosticSuite>>[] tasks = suites.Select(suite => SpawnTask(suite, statusObserver, cts)).ToArray();
				Task[] uwrappedTasks = tasks;
				Task.WaitAll(uwrappedTasks);

				statusObserver.OnCompleted();
				oipHandler.SendEvent("ActiveDiagnosticsResultsPage", string.Format(OipStrings.PreFlightCheckResult, errorsCount, warningsCount), true);
				var results = tasks.Select(t => t.Result).ToArray();
				LogDiagnosticsSuiteResult(results);
			}
			catch (OperationCanceledException)
			{
				statusObserver.OnCompleted();
			}
			catch (AggregateException ex) when (ex.Flatten().InnerExceptions.All(inner => inner is OperationCanceledException))
			{
				// Once Cancel or a failed suite has cancelled the source, the remaining
				// continuations throw OperationCanceledException, which WaitAll wraps; if that is
				// all it holds, the stream completes normally.
				statusObserver.OnCompleted();
			}
			catch (AggregateException)
			{
				// Any other failure inside a continuation ends the stream with one generic error.
				statusObserver.OnError(new InvalidOperationException("At least one check has not completed successfully. Please consult error log for more details"));
			}
		}

		/// <summary>
		/// Writes one JSON report per run to the info log; any exception while building it,
		/// including reading the Result of a faulted suite task, is logged instead of propagating.
		/// The query is lazy, so it runs inside SerializeObject, within the try block.
		/// </summary>
		private void LogDiagnosticsSuiteResult(Task<IDiagnosticSuite>[] tasks)
		{
			try
			{
				var reportData = tasks.Select(t => new
				{
					HandledUpgradeIssues = t.Result.GetIssues().Any(issue => issue.IsKnownUpgradeIssue || issue.IsPossibleUpgradeIssue),
					DiagnosticsSuiteResult = t.Result,
					DiagnosticSuiteStatus = new
					{
						t.Status,
						t.IsCompleted,
						t.IsCanceled,
						t.IsFaulted,
						t.Exception
					}, 
					DiagnosticSuiteIssues = t.Result.GetIssues().ToArrayIfNeeded()
				});

				logger.InfoFormat("{0}<DiagnosticsSuiteResult>{0}{1}{0}</DiagnosticsSuiteResult>{0}",
				                  Environment.NewLine,
				                  JsonConvert.SerializeObject(reportData, Formatting.Indented));
			}
			catch (Exception ex)
			{
				logger.Error("Failed to report diagnostics suite result.", ex);
			}
		}

		/// <summary>
		/// A null issue list becomes an empty array, so statuses built here never carry null
		/// CustomerIssues.
		/// </summary>
		private DiagnosticsProgress CreateStatus(ProgressStatus status, string message, ICustomerIssue[] issues = null, int percentage = 0)
		{
			return new DiagnosticsProgress
			{
				CustomerIssues = issues ?? Array.Empty<ICustomerIssue>(),
				Status = status,
				Message = message,
				Percent = percentage
			};
		}

		/// <summary>
		/// The suite runs on the thread pool; ContinueWith with default options runs GetIssues
		/// whether the suite succeeded, faulted or was cancelled, and that continuation returns the
		/// suite task itself, which gives the nested type.
		/// </summary>
		private Task<Task<IDiagnosticSuite>> SpawnTask(IActiveDiagnosticsSuiteContract adSuiteContract, IObserver<DiagnosticsProgress> statusObserver, CancellationTokenSource cts)
		{
			//Task<T>
			return Task.Run(() => RunSuite(adSuiteContract, cts))
				//Task<Task<T>>
				.ContinueWith(previous => GetIssues(previous, statusObserver, cts));
		}

		private IDiagnosticSuite RunSuite(IActiveDiagnosticsSuiteContract suiteContract, CancellationTokenSource cts)
		{
			// The token is checked once before the suite starts; it is not passed to Run, so a
			// suite already running is not interrupted.
			cts.Token.ThrowIfCancellationRequested();
			try
			{
				Require.NotNull(suiteContract, nameof(suiteContract));

				logger.Debug("Executing AD test: " + suiteContract.DisplayName);
				IDiagnosticSuite adSuite = suiteContract.Run();
				logger.Debug("Finished AD test: " + suiteContract.DisplayName);
				return adSuite;
			}
			catch (Exception ex)
			{
				logger.Error("Failed to run suite " + suiteContract.DisplayName, ex);
				throw;
			}
		}

		private Task<IDiagnosticSuite> GetIssues(Task<IDiagnosticSuite> task, IObserver<DiagnosticsProgress> statusObserver, CancellationTokenSource cts)
		{
			// A continuation that starts after cancellation throws here and reports nothing.
			cts.Token.ThrowIfCancellationRequested();

			// One failed suite ends the stream with an error and cancels the shared source, so
			// suites not yet started and continuations not yet run stop.
			if (task.IsFaulted)
			{
				string message = translator.Translate("A preflight check did not finish.") + " " + task.Exception.InnerException.Message;
				statusObserver.OnError(new InvalidOperationException(message, task.Exception.InnerException));
				cts.Cancel();
				return task;
			}

			if (task.IsCanceled)
			{
				return task;
			}

			IDiagnosticSuite suite = task.Result;
			try
			{
				Interlocked.Increment(ref completedTasksCount);

				ICustomerIssue[] issues = suite.GetIssues().ToArrayIfNeeded();

				LogIssues(issues);
				// The lock keeps progress notifications from parallel continuations from
				// overlapping.
				lock (progressLock)
				{
					EmitTaskProgress(statusObserver, issues);
				}
			}
			catch (Exception exception)
			{
				string message = translator.Translate("Could not retrieve tests for {0}.", suite.DisplayName);
				logger.Error(message, exception);
				statusObserver.OnError(new InvalidOperationException(message, exception));
			}
			return task;
		}

		private void EmitTaskProgress(IObserver<DiagnosticsProgress> statusObserver, ICustomerIssue[] issues)
		{
			// The cast truncates: with 3 of 7 done, 3.0/7*100 = 42.86 is reported as 42. With no
			// suites no continuation exists, so this never runs with allTasksCount zero.
			int percentage = (int)((completedTasksCount * 1.0 / allTasksCount) * 100);
			statusObserver.OnNext(CreateStatus(ProgressStatus.Running,
				translator.Translate("{0} test(s) left", allTasksCount - completedTasksCount),
				issues, percentage));
		}

		/// <summary>
		/// A known upgrade issue counts only as an error, a possible one as a warning, and anything
		/// else is sent as info and counted in neither.
		/// </summary>
		private void LogIssues(ICustomerIssue[] issues)
		{
			issues.ForEach(issue =>
			{
				var message = GetMessage(issue);
				if (issue.IsKnownUpgradeIssue)
				{
					errorsCount++;
					oipHandler.SendEvent("PreFlight error", message, false);
					logger.Info(message);
					return;
				}
				if (issue.IsPossibleUpgradeIssue)
				{
					warningsCount++;
					oipHandler.SendEvent("PreFlight warning", message, false);
					logger.Info(message);
					return;
				}

				oipHandler.SendEvent("PreFlight info", message, true);
				logger.Info(message);
			});
		}

		/// <summary>
		/// Issues of the auxiliary CustomerIssue type use their report description, others their
		/// Description, with the name in front.
		/// </summary>
		private static string GetMessage(ICustomerIssue issue)
		{
			var customerIssue = issue as CustomerIssue;
			string issueDescription = customerIssue != null ? customerIssue.ReportDescription : issue.Description;
			return issue.Name + " " + issueDescription;
		}

		private readonly ActiveDiagnosticsContractResolver activeDiagnosticsContractResolver;
		private readonly AuxiliarySuiteRepository auxiliarySuiteRepository;
		private readonly ILogger logger;
		private readonly IScheduler scheduler;
		private readonly ITranslator translator;
		private readonly ISessionStore sessionStore;
		private readonly IOipHandler oipHandler;
		private readonly IInstallChainFilter installChainFilter;

		private int allTasksCount;
		private int completedTasksCount;
		private int errorsCount;
		private int warningsCount;
		/// <summary>
		/// Replaced by Cancel and at the end of each run; tasks hold the source they were given,
		/// not this field.
		/// </summary>
		private CancellationTokenSource cts = new CancellationTokenSource();
		private readonly object progressLock = new object();
	}
}
