/*
 * Coordinates lazy database upgrades by matching status rows from LazyUpgradeStatusDAL against the
 * upgrade definitions and implementations supplied by LazyUpgradeManager. StartLazyUpgrade starts
 * the latest implementations that have no status row yet. FinishLazyUpgrade joins the unfinished
 * status rows with their definitions and runs one SmartThreadPool work item per Group; each work
 * item walks its subgroups in ascending order and advances every upgrade chunk by chunk, writing
 * progress events through EventsDAL. The executor instance is the shared ILazyUpgradeState: Stop
 * sets Stopped, which the group and subgroup loops poll between steps, while AlreadyStarted,
 * AlreadyFinished and ErrorOccured report the outcome of FinishLazyUpgrade.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Interfaces;

namespace ValteMex.Orion.Core.Common.Upgrade
{
	public class LazyUpgradeExecutor : ILazyUpgradeState
	{
		/// <summary>
		/// Detects conflicts between older lazy upgrades and current database version and finds
		/// all started-but-not-finished upgrade that should be finished with the original 
		/// implementation.
		/// </summary>
		public static LazyUpgradeStatus[] DetectLazyUpgradeConflict(IDbConnection dbConnection)
		{
			// Status rows are read over the caller's connection, and the unfinished filter is
			// lazy, so it is only evaluated by the foreach below.
			LazyUpgradeStatusDAL dal = new LazyUpgradeStatusDAL();
			IEnumerable<LazyUpgradeStatus> notFinishedUpgrades = dal.GetAllLazyUpgrades(dbConnection)
				.Where(item => !item.IsFinished());

			LazyUpgradeManager manager = new LazyUpgradeManager();
			//filter ony the latest info for the given TypeID
			LazyUpgradeInfo[] managerDefs = LazyUpgradeManager.FilterLatestOnly(manager.GetLazyUpgradeInfos()).ToArray();

			List<LazyUpgradeStatus> result = new List<LazyUpgradeStatus>();
			foreach (LazyUpgradeStatus unfinishedUpgrade in notFinishedUpgrades)
			{
				Guid typeID = unfinishedUpgrade.TypeID;
				int target = unfinishedUpgrade.TargetVersion;
				// A row conflicts when the latest definition for its TypeID targets a higher
				// database version than the row. For example, an unfinished row for type X with
				// target 5 is returned when the latest definition of X targets 7, but not when it
				// targets 5 or less.
				bool counterpartDefExists = managerDefs
					.Any(item => item.TypeID == typeID
						&& item.TargetDbVersion > target);

				if (counterpartDefExists)
				{
					result.Add(unfinishedUpgrade);
				}
			}
			return result.ToArray();
		}

		public static ILazyUpgrade[] GetUpgradeObjectForUpgradesInProgressByStatus(IEnumerable<LazyUpgradeStatus> upgradeStatuses)
		{
			var mgr = new LazyUpgradeManager();
			var allItems = mgr.GetLazyUpgradeInfos();

			// perform inner join
			var onlyNeededItems = new List<LazyUpgradeInfo>();
			foreach (var cfg in allItems)
			{
				// The inner join keeps a definition only when some status row matches both TypeID
				// and target version; upgradeStatuses is enumerated again for every definition and
				// once more by Count below.
				bool found = upgradeStatuses.Any(item =>
					item.TargetVersion == cfg.TargetDbVersion && item.TypeID == cfg.TypeID);
				if (found) // by DB status
				{
					onlyNeededItems.Add(cfg);
				}
			}

			ILazyUpgrade[] implementation = mgr.GetUpgradeImplementationByInfo(onlyNeededItems).ToArray();
			// Every status must map to exactly one implementation: 3 statuses with only 2
			// implementations found throw here.
			if (implementation.Length != upgradeStatuses.Count())
			{
				throw new InvalidOperationException("Cannot found all lazy upgrade implementation.");
			}
			return implementation;
		}

		/// <summary>
		/// Starts all upgrade implementations that has not been yet start
		/// </summary>
		public void StartLazyUpgrade()
		{
			log.InfoFormat("Lazy upgrade is starting.");

			var mgr = new LazyUpgradeManager();

			// get latest upgrade implementations only
			IEnumerable<ILazyUpgrade> implementation = mgr.GetLatestUpgradeImplementation();

			// Only implementations without any status row, finished or not, are started, so an
			// upgrade that already has a row is never started a second time.
			IEnumerable<ILazyUpgrade> executableUpgrade = GetExecutableLazyUpgrades(implementation);

			foreach (ILazyUpgrade upgrade in executableUpgrade)
			{
				LazyUpgradeInfo item = upgrade.Info;

				log.InfoFormat("Lazy upgrade for {0} is starting.", item.Description);

				// StartUpgrade runs synchronously, one upgrade after another on the calling
				// thread, unlike the pooled finishing phase.
				upgrade.StartUpgrade();

				log.InfoFormat("Starting of lazy upgrade for {0} has finished.", item.Description);
			}

			log.InfoFormat("Starting of lazy upgrade has just finished.");
		}

		static IEnumerable<ILazyUpgrade> GetExecutableLazyUpgrades(IEnumerable<ILazyUpgrade> implementation)
		{
			var dal = new LazyUpgradeStatusDAL();
			var upgradesInDB = dal.GetAllLazyUpgrades();

			var executableUpgrade = new List<ILazyUpgrade>();
			foreach (ILazyUpgrade upgrade in implementation)
			{
				// A match needs both TypeID and TargetDbVersion, so a newer target version of an
				// already recorded type is still executable.
				if (!upgradesInDB.Any(item =>
						item.TypeID == upgrade.Info.TypeID &&
						item.TargetVersion == upgrade.Info.TargetDbVersion))
				{
					executableUpgrade.Add(upgrade);
				}
			}
			return executableUpgrade;
		}

		/// <summary>
		/// Gets a value that indicates that the lazy upgrade already started.
		/// Once this value is true, then it will remain true for the entire life of
		/// the instance on which it is called.
		/// </summary>
		public bool AlreadyStarted { get; private set; }

		/// <summary>
		/// Gets a value that indicates that the lazy upgrade already finished.
		/// </summary>
		public bool AlreadyFinished { get; private set; }

		/// <summary>
		/// Gets a value that indicates that there was some error during lazy upgrade.
		/// </summary>
		public bool ErrorOccured { get; private set; }

		/// <summary>
		/// Gets a value that indicates that the lazy upgrade was stopped.
		/// </summary>
		public bool Stopped { get; private set; }

		/// <summary>
		/// Tells the lazy upgrade to stop. Once called by someone, then 
		/// all started lazy upgrades end quickly as possible. Stopped indicates situation 
		/// when the lazy upgrade should end unexpectedly and the application
		/// should continue without upgrade. It could be caused by the situation
		/// when the application is closing, etc...
		/// </summary>
		public void Stop()
		{
			Stopped = true;
		}

		/// <summary>
		/// Shared static logger, also used by the nested LazyUpgradeTaskForGroup through the outer
		/// class name.
		/// </summary>
		private static readonly ValteMex.Logging.Log log = new ValteMex.Logging.Log();

		private static List<LazyUpgradeInfo> GetUpgradeDefinitionsInProgress()
		{
			log.Debug("Start of GetUpgradeDefinitionsInProgress()");

			LazyUpgradeStatusDAL dal = new LazyUpgradeStatusDAL();
			// Only rows that are not finished take part; the join itself lives in the internal
			// overload, which takes both inputs as plain sequences.
			var upgradesInProgress = dal.GetAllLazyUpgrades()
				.Where(item => !item.IsFinished());

			LazyUpgradeManager mgr = new LazyUpgradeManager();
			var allDefinitions = mgr.GetLazyUpgradeInfos();

			var joinResult = GetUpgradeDefinitionsInProgress(upgradesInProgress, allDefinitions);

			log.Debug("End of GetUpgradeDefinitionsInProgress()");
			return joinResult;
		}

		internal static List<LazyUpgradeInfo> GetUpgradeDefinitionsInProgress(IEnumerable<LazyUpgradeStatus> upgradesInProgress, IEnumerable<LazyUpgradeInfo> allDefinitions)
		{
			log.Debug("Start of GetUpgradeDefinitionsInProgress");

			// perform inner join between LazyUpgradeStatus and metadata collected from assemblies
			var joinResult = new List<LazyUpgradeInfo>();
			// The result follows the order of allDefinitions and holds each definition at most
			// once, even if several rows match it; rows with no definition are dropped.
			foreach (var cfg in allDefinitions)
			{
				int target = cfg.TargetDbVersion;
				Guid type = cfg.TypeID;
				bool found = upgradesInProgress
					.Any(item => item.TargetVersion == target && item.TypeID == type);
				if (found) // by DB status
				{
					joinResult.Add(cfg);
				}
			}

			log.Debug("End of GetUpgradeDefinitionsInProgress");
			return joinResult;
		}

		/// <summary>
		/// Does upgrade of all running lazy upgrade implementations.
		/// </summary>
		/// <param name="state"></param>
		public void FinishLazyUpgrade(object state)
		{
			// All flags are reset at the start, so a Stop issued before this call is cleared and
			// does not stop this run.
			Stopped = false;
			ErrorOccured = false;
			AlreadyFinished = false;
			AlreadyStarted = true;

			log.Info("Start FinishLazyUpgrade");
			try
			{
				// get upgrade definition only for these upgrades which in progress in DB
				var actualMetadata = GetUpgradeDefinitionsInProgress();

				var mgr = new LazyUpgradeManager();
				var implementation = mgr.GetUpgradeImplementationByInfo(actualMetadata);

				log.Info("Creating group tasks.");

				// One group task per distinct Group value; each receives this executor as its
				// state, so Stop and Stopped reach every worker.
				var allGroupTasks = implementation
					.GroupBy(item => item.Info.Group)
					.Select(item => new LazyUpgradeTaskForGroup(item.ToArray(), this))
					.ToArray();

				log.InfoFormat("Total count of created group tasks: {0}",
					allGroupTasks.Length);

				using (var pool = new Amib.Threading.SmartThreadPool())
				{
					// Every group task is queued before Start is called on the pool, and each
					// wraps DoUpgrade, which catches its own exceptions.
					var workItems = allGroupTasks
						.Select(item => pool.QueueWorkItem(() => { item.DoUpgrade(null); }))
						.ToArray();

					pool.Start();

					var workerAreRunning = workItems;
					// WaitAll is retried with a one-second timeout until every work item
					// completes; the empty body only repeats the wait, and the using block
					// disposes the pool afterwards.
					while (!Amib.Threading.SmartThreadPool.WaitAll(workerAreRunning, 1000 /* 1sec */, false))
					{
					}

					// A failure in any group task marks the whole run as failed, while the other
					// groups still run to completion.
					if (allGroupTasks.Any(item => item.ErrorOccured))
					{
						ErrorOccured = true;
					}
				} // using
			}
			catch (Exception exc)
			{
				// Errors raised outside the workers, such as in the join or the implementation
				// lookup, also set ErrorOccured; the finally block sets AlreadyFinished in both
				// the success and the failure case.
				ErrorOccured = true;
				log.Error("Error occured during lazy upgrade.", exc);
			}
			finally
			{
				AlreadyFinished = true;
			}
			log.Info("End FinishLazyUpgrade");
		}

		/// <summary>
		/// Carries one group's upgrades onto a pool thread and records whether that group failed.
		/// </summary>
		class LazyUpgradeTaskForGroup
		{
			ILazyUpgrade[] GroupItems;
			ILazyUpgradeState UpgradeState;

			public bool ErrorOccured { get; private set; }

			public LazyUpgradeTaskForGroup(ILazyUpgrade[] items, ILazyUpgradeState state)
			{
				this.GroupItems = items;
				this.UpgradeState = state;
				this.ErrorOccured = false;
			}

			public void DoUpgrade(object dummy)
			{
				try
				{
					// The primary locale is ensured on the pool thread itself before any upgrade
					// in the group runs.
					ValteMex.Orion.Core.Common.i18n.LocaleThreadState.EnsurePrimaryLocale();
					bool isOk = LazyUpgradeExecutor.ProcessingUpgradeGroup(this.GroupItems, this.UpgradeState);
					// Both a false result and an exception mark the group as failed.
					this.ErrorOccured = !isOk;
				}
				catch (Exception exc)
				{
					LazyUpgradeExecutor.log.Error("Some error during execution.", exc);
					this.ErrorOccured = true;
				}
			}
		}

		internal static bool ProcessingUpgradeGroup(ILazyUpgrade[] upgrades, ILazyUpgradeState upgradeState)
		{
			bool errorOccurredDuringProcessing = false;

			log.DebugFormat("Start finishing of lazy upgrade of group {0}.", upgrades[0].Info.Group);
			log.DebugFormat("There is {0} items in this group.", upgrades.Length);

			// Subgroups run strictly in ascending key order, for example keys 2, 0, 1 are
			// processed as 0, 1, 2, each finishing completely before the next one begins.
			IGrouping<int, ILazyUpgrade>[] subgroups =
				upgrades.GroupBy(item => item.Info.Subgroup)
					.OrderBy(item => item.Key).ToArray();

			log.DebugFormat("There is {0} subgroups in this group.", subgroups.Count());

			foreach (var items in subgroups)
			{
				// Stop is checked only between subgroups; a subgroup in progress checks it on its
				// own.
				if (upgradeState.Stopped)
				{
					log.Warn("Lazy upgrade for group was stopped unexpectly.");
					break;
				}

				// A failed subgroup is recorded but does not prevent the later subgroups from
				// running.
				if (!ProcessUpgradeSubgroup(items.ToArray(), upgradeState))
				{
					errorOccurredDuringProcessing = true;
				}
			}

			log.DebugFormat("End finishing of lazy upgrade of group {0}.", upgrades[0].Info.Group);

			return !errorOccurredDuringProcessing;
		}

		static bool ProcessUpgradeSubgroup(ILazyUpgrade[] subgroupUpgrades, ILazyUpgradeState upgradeState)
		{
			bool errorOccurredDuringProcessing = false;
			const int oneStepInPercent = 5;

			log.DebugFormat("Start finishing of lazy upgrade of subgroup {0}.", subgroupUpgrades[0].Info.Subgroup);
			log.DebugFormat("There is {0} items in this subgroup.", subgroupUpgrades.Length);

			//this code blocks all items that can have problem with requires and not-started lazy upgrades
			subgroupUpgrades = subgroupUpgrades.Where(item => item.IsLazyUpgradeStarted()).ToArray();

			log.DebugFormat("There is {0} items in this subgroup which need finishing of upgrade.", subgroupUpgrades.Length);

			var upgradeTasks = GetSubgroupTasks(subgroupUpgrades, oneStepInPercent);
			// An item dropped by GetSubgroupTasks counts as an error: 4 items but only 3 tasks
			// yields false.
			errorOccurredDuringProcessing = (upgradeTasks.Count < subgroupUpgrades.Length);

			foreach (var task in upgradeTasks)
			{
				string msgFormat = string.Format(Strings.Resources.COMMONLIBCODE_IB0_1, task.Item1.Info.Description);

				LazyUpgradeExecutor.ProgressInfo pi = task.Item2;
				ILazyUpgrade task_item1 = task.Item1;
				if (task_item1.Info != null)
				{
					pi.InsertMessage(msgFormat, task_item1.Info.EventTypeID);
				}
				else
				{
					pi.InsertMessage(msgFormat);
				}
			}

			//handle when all tasks should be finished in one short step
			int shortestSleep = upgradeTasks.Any() ? upgradeTasks.Max(item => item.Item1.Info.IntervalBetweenChunks) : 0;
			// Each pass gives every remaining task one chunk; DoContinueLazyUpgrade returning
			// false means that upgrade is complete.
			while (!upgradeState.Stopped && upgradeTasks.Any())
			{
				log.DebugFormat("Next cycle for remaining tasks - actual count is {0}.", upgradeTasks.Count());

				var stillActive = new List<Tuple<ILazyUpgrade, ProgressInfo>>();
				var remaining = new List<Tuple<ILazyUpgrade, ProgressInfo>>();

				foreach (var item in upgradeTasks)
				{
					if (upgradeState.Stopped)
					{
						log.Warn("Lazy upgrade for subgroup was stopped unexpectly.");
						break;
					}

					ILazyUpgrade upgrade = item.Item1;
					ProgressInfo progress = item.Item2;
					try
					{
						log.DebugFormat("Next chunk for {0} started.", upgrade.Info.Description);
						bool isFinished = !upgrade.DoContinueLazyUpgrade();
						log.DebugFormat("Next chunk for {0} finished.", upgrade.Info.Description);
						if (isFinished)
						{
							string msgFormat = string.Format(Strings.Resources.COMMONLIBCODE_IB0_2, upgrade.Info.Description);
							if (upgrade.Info != null)
							{
								progress.InsertMessage(msgFormat, upgrade.Info.EventTypeID);
							}
							else
							{
								progress.InsertMessage(msgFormat);
							}
							stillActive.Add(item);
						}
						else
						{
							// Progress is clamped to 0..100 before ProgressInfo decides whether a
							// new step event is due.
							var percentCompleted = SaturateToPercentRange(upgrade.GetProgress());
							progress.UpdateProgress(percentCompleted);
							remaining.Add(item);
						}
					}
					catch (Exception exc)
					{
						string msg = "Error while processing next chunk for " + upgrade.Info.Description;
						log.Error(msg, exc);
						errorOccurredDuringProcessing = true;
					}
				}
				// The next pass sees only tasks that returned true from DoContinueLazyUpgrade; the
				// loop ends when none are left or Stop is set.
				upgradeTasks = remaining;

				System.Threading.Thread.Sleep(shortestSleep);
			}

			log.DebugFormat("End finishing of lazy upgrade of subgroup {0}.", subgroupUpgrades[0].Info.Subgroup);

			return !errorOccurredDuringProcessing;
		}

		/// <summary>
		/// Builds one task per item; the ProgressInfo starts from the item's current progress, so a
		/// restarted upgrade only reports steps beyond where it already is. Items that throw are
		/// logged and left out.
		/// </summary>
		private static List<Tuple<ILazyUpgrade, ProgressInfo>> GetSubgroupTasks(ILazyUpgrade[] subgroupUpgrades, int oneStepInPercent)
		{
			var upgradeTasks = new List<Tuple<ILazyUpgrade, ProgressInfo>>();

			foreach (var upgradeItem in subgroupUpgrades)
			{
				try
				{
					string formatString = Strings.Resources.COMMONLIBCODE_IB0_3 + upgradeItem.Info.Description + Strings.Resources.COMMONLIBCODE_IB0_4;
					int percents = SaturateToPercentRange(upgradeItem.GetProgress());
					var prInfo = new ProgressInfo(oneStepInPercent, percents, formatString);
					var task = Tuple.Create(upgradeItem, prInfo);
					upgradeTasks.Add(task);
				}
				catch (Exception exc)
				{
					string msg = "Cannot process item in subgroup - " + upgradeItem.Info.Description;
					log.Error(msg, exc);
				}
			}
			return upgradeTasks;
		}

		/// <summary>
		/// For example, -3 becomes 0, 140 becomes 100 and 57 stays 57.
		/// </summary>
		static int SaturateToPercentRange(int input)
		{
			//saturate to 00%-100%
			return Math.Max(0, Math.Min(100, input));
		}

		/// <summary>
		/// Limits progress events to one per step crossed and writes each message as an event row.
		/// </summary>
		internal class ProgressInfo
		{
			/// <summary>
			/// Hold step in percent
			/// </summary>
			public int StepInPercent { get; private set; }

			/// <summary>
			/// Holds last event with progress (rounded to steps) 
			/// </summary>
			public int LastStep { get; private set; }

			/// <summary>
			/// Holds format string
			/// </summary>
			public string MessageFormat { get; private set; }

			public ProgressInfo(int stepInPercent, int lastStep, string msgFormat)
			{
				this.StepInPercent = Math.Max(stepInPercent, 1);
				this.LastStep = ComputeLastStep(lastStep, stepInPercent);
				this.MessageFormat = msgFormat;
			}

			public void UpdateProgress(int percentCompleted)
			{
				UpdateProgress(percentCompleted, InsertProgressMessage);
			}

			/// <summary>
			/// The callback parameter separates the step logic from event writing; the public
			/// overload passes InsertProgressMessage.
			/// </summary>
			internal void UpdateProgress(int percentCompleted, Action<int> progressUpdate)
			{
				// An event is written only once progress reaches at least one full step past
				// LastStep. With step 5 and LastStep 10, 14 writes nothing, 17 writes 15, and a
				// jump to 33 writes one event at 30.
				if (percentCompleted >= this.StepInPercent + this.LastStep)
				{
					this.LastStep = ComputeLastStep(percentCompleted, this.StepInPercent);
					progressUpdate(this.LastStep);
				}
			}

			void InsertProgressMessage(int percent)
			{
				// MessageFormat is formatted with the rounded percent as its only argument.
				string msg = string.Format(this.MessageFormat, percent);
				InsertMessage(msg);
			}

			public void InsertMessage(string msg)
			{
				// Messages without an explicit event type are written under type 1000.
				const int EventTypeOfLazyUpgrade = 1000;
				InsertMessage(msg, EventTypeOfLazyUpgrade);
			}

			public void InsertMessage(string msg, int eventType)
			{
				// Every message becomes one row through EventsDAL.InsertEvent, with zero and empty
				// values for the other arguments.
				ValteMex.Orion.Core.Common.EventsDAL.InsertEvent(0, 0, String.Empty, eventType, msg);
			}

			/// <summary>
			/// Integer division rounds down to a multiple of the step: 37 with step 5 gives 35.
			/// </summary>
			internal static int ComputeLastStep(int percent, int step)
			{
				return percent / step * step;
			}
		}
	}
}
