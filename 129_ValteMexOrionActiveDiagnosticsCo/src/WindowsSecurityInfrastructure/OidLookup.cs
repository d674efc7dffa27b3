/*
 * Times how long constructing an Oid from a dotted string takes. The lookup runs inside a given
 * AppDomain and on its own thread, so a slow lookup can be cut off. The static entry creates an
 * instance in the target domain and calls it across the boundary, so the measurement happens
 * there. The result is in milliseconds and is capped at the 30-second timeout.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Threading;
using ILease = System.Runtime.Remoting.Lifetime.ILease;
using LeaseState = System.Runtime.Remoting.Lifetime.LeaseState;

namespace ValteMex.Orion.ActiveDiagnostics.Common.WindowsSecurityInfrastructure
{
	internal class OidLookup : MarshalByRefObject
	{
		private const string SignedDataOid = "1.2.840.113549.1.7.2"; // eg: S/MIME
		private static readonly TimeSpan MeasureTimeout = TimeSpan.FromSeconds(30); // no need to wait forever

		public static long MeasureLookupTimeInSepareteThreadInDomain(AppDomain domain)
		{
			// create object of current class in given domain - the class is marshaled b/w domains
			OidLookup lookup = (OidLookup)domain.CreateInstanceFromAndUnwrap(
				typeof(OidLookup).Assembly.CodeBase,
				typeof(OidLookup).FullName);

			return lookup.MeasureInOwnDomain();
		}

		public long MeasureInOwnDomain()
		{
			return MeasureLookupTimeInSepateThread();
		}

		[SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.Infrastructure)]
		public override object InitializeLifetimeService()
		{
			// Shortens the remoting lease so the cross-domain proxy expires about a minute after
			// creation unless calls renew it, by two seconds each.
			ILease lease = (ILease)base.InitializeLifetimeService();
			if (lease != null && lease.CurrentState == LeaseState.Initial)
			{
				lease.InitialLeaseTime = TimeSpan.FromMinutes(1);
				lease.SponsorshipTimeout = TimeSpan.FromMinutes(2);
				lease.RenewOnCallTime = TimeSpan.FromSeconds(2);
			}
			return lease;
		}

		private static long MeasureLookupTimeInSepateThread()
		{
			long? duration = null;
			Exception caughtException = null;
			Thread thread = new Thread(() =>
			{
				try
				{
					duration = MeasureLookupTime();
				}
				catch (Exception ex)
				{
					// prevent an exception throw from the thread which prevents process termination in case of NUnit testing
					caughtException = ex;
				}
				return;
			});
			thread.Start();

			// On timeout the thread is aborted and the full timeout, 30000 ms, is reported as the
			// duration instead of failing.
			if (!thread.Join(MeasureTimeout))
			{
				thread.Abort();
				duration = (long)MeasureTimeout.TotalMilliseconds;
			}
			// Null here means the worker threw before producing a value, and its exception becomes
			// the inner exception.
			if (duration == null)
			{
				throw new Exception("Failed to measure Oid Lookup", caughtException);
			}
			return duration.Value;
		}

		private static long MeasureLookupTime()
		{
			var stopWatch = new Stopwatch();
			stopWatch.Start();
			new Oid(SignedDataOid);
			stopWatch.Stop();
			return stopWatch.ElapsedMilliseconds;
		}
	}
}
