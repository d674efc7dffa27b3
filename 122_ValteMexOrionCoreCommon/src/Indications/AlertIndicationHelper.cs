/*
 * Counts alert indications per second in a performance counter. The first use of AlertIndication
 * or BasicAlertIndication calls RegisterAlertIndicationHooks. Under a lock, that method creates
 * the counter category and registers a hook with IndicationPublisher, guarded by a
 * per-application-domain flag. The hook receives an indication type name and increments the
 * counter only for the four alert types held in _requiredTypes.
 */
using System;
using System.Diagnostics;
using System.Linq;
using ValteMex.Common.Diagnostics;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.Indications
{
	public class AlertIndicationConstants
	{
		public const string PerformanceCountersCategory = "ValteMex Alert Engine";
		public const string PerformanceCountersIndicationsPerSecondName = "Alert Indications Sent / sec";
	}

	internal static class AlertIndicationHelper
	{
		#region Performance counters

		private static readonly Log _log = new Log();
		private static readonly object _syncRoot = new object();

		private static bool _initializedInCurrentDomain = false;
		/// <summary>
		/// Resolved once when the type is initialized. Incoming type names are compared against it
		/// ignoring case.
		/// </summary>
		private static readonly string[] _requiredTypes =
			{
				IndicationHelper.GetIndicationType(IndicationType.OrionAlertTriggered),
				IndicationHelper.GetIndicationType(IndicationType.OrionAlertReset),
				IndicationHelper.GetIndicationType(IndicationType.OrionAlertUpdate),
				IndicationHelper.GetIndicationType(IndicationType.OrionAlertClear)
			};
		/// <summary>
		/// Stays null if the PerformanceCounters constructor throws, which is why the hook checks
		/// it first.
		/// </summary>
		private static PerformanceCounters _counters;

		/// <summary>
		/// Registers an indication hook that invokes a method
		/// to increment performance counters. This hook will be visible within current 
		/// appdomain in other assemblies referencing this particular library.
		/// </summary>
		public static void RegisterAlertIndicationHooks()
		{
			lock (_syncRoot)
			{
				// register indication hooks only once per appdomain to avoid incrementing
				// performance counters more than once.
				if (_initializedInCurrentDomain)
					return;
				
				SetupAlertIndicationsPerformanceCounters();

				IndicationPublisher.RegisterIndicationHook(
					"AlertIndicationPerformanceCountersHook",
					AlertIndicationPerformanceCountersHook);

				// The flag is set last, so if hook registration throws, a later call tries the
				// whole setup again.
				_initializedInCurrentDomain = true;
			}
		}

		private static void AlertIndicationPerformanceCountersHook(string indicationType,
		                                                           PropertyBag indicationProperties,
		                                                           PropertyBag sourceInstanceProperties)
		{
			if (!_requiredTypes.Contains(indicationType, StringComparer.OrdinalIgnoreCase))
				return;

			// Counter setup failures are only logged, so the hook can be registered without
			// counters. In that case it logs an error for each matching indication instead of
			// counting.
			if (_counters == null)
			{
				_log.Error("Alert indication performance counters not initialized");
				return;
			}
			
			_counters.Increment(AlertIndicationConstants.PerformanceCountersIndicationsPerSecondName);
		}

		/// <summary>
		/// Setups performance counters for alert indications.
		/// </summary>
		private static void SetupAlertIndicationsPerformanceCounters()
		{
			_log.Debug("Creating alert indications counters ...");

			try
			{
				var indicationsCounters = new CounterCreationDataCollection
			    {
					new CounterCreationData(
						AlertIndicationConstants.PerformanceCountersIndicationsPerSecondName,
						string.Empty,
						PerformanceCounterType.RateOfCountsPerSecond32)
			    };

				// Create a helper
				_counters = new PerformanceCounters(AlertIndicationConstants.PerformanceCountersCategory, indicationsCounters);
				_counters.Initialize(TimeSpan.Zero);

				_log.Debug("Alert indications counters set up");
			}
			catch (Exception exc)
			{
				// The error is logged and swallowed, so a counter failure does not escape
				// RegisterAlertIndicationHooks into the static constructors that call it.
				_log.Error("Cannot create alert indications counters!", exc);
			}
		}

		#endregion
	}
}
