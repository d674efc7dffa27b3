/*
 * Blocks until the Information Service (SWIS) and the Business Layer accept connections. Each wait
 * loop repeatedly runs a connect action. It counts failures, switches to a longer sleep and logs
 * an event-log error once the retry count is passed, and rethrows the last exception when a
 * stopwatch exceeds the maximum waiting time. ThrowIfUnitTest is separate: in DEBUG builds it
 * aborts the calling thread under a unit-test environment flag.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.Linq.Plugins.Core;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Proxy.BusinessLayer;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.InformationService;

namespace ValteMex.Orion.Core.Common
{
	public class ServiceHelper
	{
		private static readonly Log log = new Log();

		public static void WaitForSWISCommon(int connectionRetries, int swisWaitInterval, int swisWaitIntervalOnFail, TimeSpan maxWaitingTime)
		{
			WaitForSWISCommon(connectionRetries, swisWaitInterval, swisWaitIntervalOnFail, maxWaitingTime, false);
		}

		public static void WaitForSWISCommon(int connectionRetries, int swisWaitInterval, int swisWaitIntervalOnFail, TimeSpan maxWaitingTime, bool checkLocal)
		{
			// Wait till SWIS is available
			WaitForSWISCommonV3(connectionRetries, swisWaitInterval, swisWaitIntervalOnFail, maxWaitingTime);
            // The local check starts only after the main-host wait returns. It has its own
            // stopwatch, so the two together can take up to about twice maxWaitingTime.
            WaitForLocalSWISCommonV3(connectionRetries, swisWaitInterval, swisWaitIntervalOnFail, maxWaitingTime);
		}

		public static void WaitForSWISCommonV3(
			int connectionRetries, 
			int swisWaitInterval, 
			int swisWaitIntervalOnFail,
			TimeSpan maxWaitingTime)
		{
			log.Debug("Trying connection to main SWISv3.");
			WaitForSWISCommonInternal(
				() =>
				{
					// The connection is opened and disposed straight away. Success only means that
					// creating it threw nothing.
					using (InformationServiceConnectionProvider.CreateSystemConnectionToMainHostV3())
					{
					}
				},
				"v3.0",
				connectionRetries,
				swisWaitInterval,
				swisWaitIntervalOnFail,
				maxWaitingTime);
		}

		public static void WaitForLocalSWISCommonV3(
			int connectionRetries,
			int swisWaitInterval,
			int swisWaitIntervalOnFail,
			TimeSpan maxWaitingTime)
		{
            log.Debug("Trying connection to local SWISv3.");
			WaitForSWISCommonInternal(
				() =>
				{
					using (InformationServiceConnectionProvider.CreateSystemConnectionV3())
					{
					}
				},
				"v3.0",
				connectionRetries,
				swisWaitInterval,
				swisWaitIntervalOnFail,
				maxWaitingTime);
		}

		private static void WaitForSWISCommonInternal(
			Action connection,
			string swisVersion,
			int connectionRetries,
			int swisWaitInterval,
			int swisWaitIntervalOnFail,
			TimeSpan maxWaitingTime)
		{
			// Intervals arrive in seconds and Thread.Sleep needs milliseconds. For example, 5
			// becomes 5000.
			swisWaitInterval *= 1000;
			swisWaitIntervalOnFail *= 1000;
			var sw = new Stopwatch();
			sw.Start();

			int count = 0;
			while (true)
			{
				try
				{
					connection.Invoke();
				}
				catch (Exception ex)
				{
					// count is the number of failures so far. With connectionRetries = 3, failures
					// 1 to 3 sleep the normal interval. From the 4th failure on, every failure
					// uses the on-fail interval and writes an error reporting count - 1 retries.
					if (++count > connectionRetries)
					{
						swisWaitInterval = swisWaitIntervalOnFail;
						var message = String.Format("Connection to ValteMex Information Service {0} did not succeeded after {1} retries. Please start ValteMex Information Service", swisVersion, count - 1);
						SWEventLogging.WriteEntry(message, EventLogEntryType.Error);
						log.Error(message);
					}
					log.WarnFormat("Waiting for SWIS {0} start. Attempt {1}, exception message: \"{2}\"", swisVersion, count, ex.Message);
					log.Debug("Stack trace dump: ", ex);
					// Elapsed time is checked only after a failure and before sleeping. The real
					// wait can therefore exceed maxWaitingTime by one attempt plus one sleep.
					if (sw.Elapsed > maxWaitingTime)
					{
						log.ErrorFormat("Maximal waiting time for SWIS {0} was exceeded. Rethrowing the original exception.", swisVersion);
						// A bare throw rethrows the caught exception with its original stack
						// trace.
						throw;
					}
					Thread.Sleep(swisWaitInterval);
					continue;
				}
				// This is reached only when the connect action returned without throwing.
				break;
			}

			log.DebugFormat("Connection to SWIS {0} successfully opened.", swisVersion);
		}

		public static void WaitForBusinessLayer(int connectionRetriesCount, int businessLayerWaitInterval, int businessLayerIntervalOnFail, TimeSpan maxWaitingTime)
		{
			// Wait till BusinessLayer is available
			log.Debug("Trying connection to Business Layer.");
			WaitForBusinessLayerInternal(
				() =>
				{
					// The proxy's error callback only logs. An exception from creating the proxy
					// or from CheckBLConnection drives the retry loop.
					using (var businessLayer = CoreBusinessLayerProxyCreatorFactory.GetCreator().Create(ex => log.Error(ex)))
					{
						businessLayer.CheckBLConnection();
					}
				},
				connectionRetriesCount,
				businessLayerWaitInterval,
				businessLayerIntervalOnFail,
				maxWaitingTime);
		}

		/// <summary>
		/// This uses the same retry, interval-switch and timeout scheme as
		/// WaitForSWISCommonInternal, but its messages have no version.
		/// </summary>
		private static void WaitForBusinessLayerInternal(
			Action connection,
			int connectionRetries,
			int businessLayerWaitInterval,
			int businessLayerIntervalOnFail,
			TimeSpan maxWaitingTime)
		{
			businessLayerWaitInterval *= 1000;
			businessLayerIntervalOnFail *= 1000;
			var sw = new Stopwatch();
			sw.Start();
			int count = 0;
			while (true)
			{
				try
				{
					connection.Invoke();
				}
				catch (Exception ex)
				{
					if (++count > connectionRetries)
					{
						businessLayerWaitInterval = businessLayerIntervalOnFail;
						var message = String.Format("Connection to ValteMex Business Layer service did not succeeded after {0} retries. Please start ValteMex Business Layer Service", count - 1);
						SWEventLogging.WriteEntry(message, EventLogEntryType.Error);
						log.Error(message);
					}
					log.WarnFormat("Waiting for Business Layer start. Attempt {0}, exception message: \"{1}\"", count, ex.Message);
					log.Debug("Stack trace dump: ", ex);
					if (sw.Elapsed > maxWaitingTime)
					{
						log.ErrorFormat("Maximal waiting time for Business Layer was exceeded. Rethrowing the original exception.");
						throw;
					}
					Thread.Sleep(businessLayerWaitInterval);
					continue;
				}
				break;
			}

			log.DebugFormat("Connection to Business Layer successfully opened.");
		}

		/// <summary>
		/// Used during unit test to abort tests instead exiting (process crash).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SecurityCritical]
		[Conditional("DEBUG")]
		public static void ThrowIfUnitTest()
		{
			// Because of [Conditional("DEBUG")], calls to this method are dropped from non-DEBUG
			// builds. The variable must equal exactly "1".
			if (System.Environment.GetEnvironmentVariable("_SWI_UNIT_TEST") == "1")
			{
				// Skipping one frame leaves this method out of the trace, so the trace starts at
				// the caller.
				const int skipFrames = 1;
				string stack = $"_SWI_UNIT_TEST==1{new StackTrace(skipFrames)}";
				Trace.TraceError(stack);
				Thread.CurrentThread.Abort(stack);
			}
		}
	}
}
