using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ValteMex.Logging;
using ObjectStatus = ValteMex.Orion.Core.Common.OrionObjectStatus;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Derives a sustained status from recent history. For Warning, any non-Up status (Warning or
	/// Critical) counts toward the threshold. For Critical, only Critical counts.
	/// </summary>
	public class StatusEvaluator : IStatusEvaluator
	{
		private static readonly Log log = new ValteMex.Logging.Log();

		/// <summary>
		/// Returns status with respect to warning/critical thresholds 
		/// </summary>
		/// <param name="statusesHistory">Statuses to consider. The last item contains the newest status.</param>
		/// <param name="warningCount">Number of warning status need to be last. 0 disables Warning.</param>
		/// <param name="warningInterval">Number of statuses in history considered when computing warning status</param>
		/// <param name="criticalCount">Number of critical status need to be last. 0 disables Critical.</param>
		/// <param name="criticalInterval">Number of statuses in history considered when computing critical status</param>
		/// <param name="defaultOutputStatusId">Status returned when thresholds are not fired</param>
		/// <param name="logIdentifier">Prefix for logged messages</param>
		/// <exception cref="ArgumentException">Thrown when issue in input</exception>
		public int GetSustainedStatus(List<int> statusesHistory, byte warningCount, byte warningInterval, byte criticalCount, byte criticalInterval, int defaultOutputStatusId = (int) ObjectStatus.Up, string logIdentifier = null)
		{
			int outputStatus = defaultOutputStatusId;
			string prefix = string.IsNullOrEmpty(logIdentifier) ? "unspecified" : logIdentifier;

			if (statusesHistory == null || statusesHistory.Count == 0)
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "[{0}] Statuses history is empty.", prefix));
			}

			if (statusesHistory.Exists(s => s != (int)ObjectStatus.Up
											&& s != (int)ObjectStatus.Warning
											&& s != (int)ObjectStatus.Critical))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "[{0}] Statuses history can contains only statuses Up, Warning, Critical.", prefix));
			}

			// Each count must not exceed its interval, because the helpers walk back at most
			// interval items to find count hits. Both are bytes, so 0..255.
			if (warningCount > warningInterval || criticalCount > criticalInterval)
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "[{0}] Warning/Critical parameters aren not valid. Count cannot be less than interval.", prefix));
			}

			if (log.IsDebugEnabled)
			{
				// Skip with a negative count skips nothing, so an interval longer than the history
				// logs the whole history.
				log.Debug(string.Format(CultureInfo.InvariantCulture, "[{0}] Warning settings: warningCount '{1}', warningInterval '{2}', statuses '{3}'.", prefix, warningCount, warningInterval, string.Join(", ", statusesHistory.Skip(statusesHistory.Count - warningInterval).Select(s => GetStatusName(s)))));
				log.Debug(string.Format(CultureInfo.InvariantCulture, "[{0}] Critical settings: criticalCount '{1}', criticalInterval '{2}', statuses '{3}'.", prefix, criticalCount, criticalInterval, string.Join(", ", statusesHistory.Skip(statusesHistory.Count - criticalInterval).Select(s => GetStatusName(s)))));
			}

			if (warningCount == 0 || warningInterval == 0)
			{
				log.DebugFormat("[{0}] Warning threshold is not set.", prefix);
			}
			else if (outputStatus == (int)ObjectStatus.Up && IsWarningFired(statusesHistory, warningCount, warningInterval))
			{
				outputStatus = (int) ObjectStatus.Warning;
				log.DebugFormat("[{0}] Warning conditions met.", prefix);
			}
			else
			{
				log.DebugFormat("[{0}] Warning conditions were not evaluated or met.", prefix);
			}

			// Critical is tested after Warning and regardless of the default, so it always wins
			// when fired.
			if (criticalCount == 0 || criticalInterval == 0)
			{
				log.DebugFormat("[{0}] Critical threshold is not set.", prefix);
			}
			else if (IsCriticalFired(statusesHistory, criticalCount, criticalInterval))
			{
				outputStatus = (int)ObjectStatus.Critical;
				log.DebugFormat("[{0}] Critical conditions met.", prefix);
			}
			else
			{
				log.DebugFormat("[{0}] Critical conditions were not met.", prefix);
			}


			return outputStatus;
		}

		/// <summary>
		/// Starts computation of status with out level settings. If settings return CRITICAL then return status is CRITICAL and no further evaluation is done. Otherwise WARNING can be returned as last output if it is fired.
		/// </summary>
		/// <param name="settings">[level1, level2, level3]. First level has Up as default output status.</param>
		public int GetSustainedStatus(List<Tuple<List<int>, byte, byte, byte, byte>> settings, string logIdentifier = null)
		{
			// Each level's result becomes the next level's default. An empty list returns Up.
			// Level 1 giving Warning means a later level can only keep Warning or raise it to
			// Critical.
			int outputStatus = (int) ObjectStatus.Up;
			foreach (var setting in settings)
			{
				// Item1 is the history; Items 2 to 5 are warningCount, warningInterval,
				// criticalCount and criticalInterval.
				outputStatus = GetSustainedStatus(setting.Item1, setting.Item2, setting.Item3, setting.Item4, setting.Item5, outputStatus, logIdentifier);

				// First critical - stop
				if (outputStatus == (int) ObjectStatus.Critical)
				{
					break;
				}
			}

			return outputStatus;
		}

		private bool IsWarningFired(List<int> statuses, byte warningCount, byte warningInterval)
		{
			// shortcut - not enough status in history to fire warning
			if (statuses.Count < warningCount)
			{
				return false;
			}

			// shortcut - only last status is warning 
			if (warningCount == 1 && warningInterval == 1)
			{
				return statuses.Last() != (int)ObjectStatus.Up;
			}

			// only last N statuses must be warning
			if (warningCount > 1 && warningCount == warningInterval)
			{

				int warningCounter = 0;
				// Here statuses.Count >= warningCount == warningInterval, so the lowest index is
				// never negative.
				for (int i = statuses.Count - 1; i >= statuses.Count - warningInterval; i--)
				{
					if (statuses[i] == (int)ObjectStatus.Up)
					{
						return false;
					}

					warningCounter++;
					if (warningCounter == warningCount)
					{
						return true;
					}
				}

				return false;
			}

			// at least M statuses in N
			if (warningCount >= 1 && warningCount < warningInterval)
			{
				int warningCounter = 0;
				// The interval may exceed the history length. The early exit below always returns
				// by index 0, so the index never goes negative.
				for (int i = statuses.Count - 1; i >= statuses.Count - warningInterval; i--)
				{
					if (statuses[i] != (int)ObjectStatus.Up)
					{
						warningCounter++;
					}

					if (warningCounter == warningCount)
					{
						return true;
					}

					// history cannot fire warning
					if (i + warningCounter < warningCount)
					{
						return false;
					}
				}

				return false;
			}

			// Only reached for a zero count or a count above the interval, and the public method
			// rules both out before calling.
			return false;
		}

		private bool IsCriticalFired(List<int> statuses, byte criticalCount, byte criticalInterval)
		{
			// shortcut - not enough status in history to fire critical
			if (statuses.Count < criticalCount)
			{
				return false;
			}

			// shortcut - only last status is critical
			if (criticalCount == 1 && criticalInterval == 1)
			{
				return statuses.Last() == (int) ObjectStatus.Critical;
			}

			// only last N statuses must be critical
			if (criticalCount > 1 && criticalCount == criticalInterval)
			{

				// Counts only up to criticalCount, which is at most 255, so a byte counter cannot
				// overflow.
				byte criticalCounter = 0;
				for (int i = statuses.Count - 1; i >= statuses.Count - criticalInterval; i--)
				{
					if (statuses[i] != (int)ObjectStatus.Critical)
					{
						return false;
					}

					criticalCounter++;
					if (criticalCounter == criticalCount)
					{
						return true;
					}
				}

				return false;
			}

			// at least M statuses in N
			if (criticalCount >= 1 && criticalCount < criticalInterval)
			{
				// Same walk as the warning case, but only Critical counts. Example: 2 in 4,
				// history [Critical, Up, Warning, Critical] gives 1 at i=3, then 1 at i=2 and i=1,
				// then 2 at i=0, so the result is true.
				byte criticalCounter = 0;
				for (int i = statuses.Count - 1; i >= statuses.Count - criticalInterval; i--)
				{
					if (statuses[i] == (int)ObjectStatus.Critical)
					{
						criticalCounter++;
					}

					if (criticalCounter == criticalCount)
					{
						return true;
					}

					// history cannot fire critical
					if (i + criticalCounter < criticalCount)
					{
						return false;
					}
				}

				return false;
			}

			return false;
		}

		private string GetStatusName(int status)
		{
			switch (status)
			{
				case (int) ObjectStatus.Up:
					return "Up";
				case (int) ObjectStatus.Warning:
					return "Warning";
				case (int) ObjectStatus.Critical:
					return "Critical";
				default:
					return status.ToString(CultureInfo.InvariantCulture);
			}
		}
	}
}
