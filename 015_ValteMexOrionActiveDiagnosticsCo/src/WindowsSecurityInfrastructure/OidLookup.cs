/*
 * Times how long constructing an Oid from a dotted string takes, inside a given AppDomain and on a
 * dedicated thread. The static entry creates an instance in that domain and calls it through the
 * remoting proxy. That call starts a thread that runs the timing and waits up to 30 seconds for
 * it. On timeout the thread is aborted and the full timeout is reported in milliseconds; if the
 * timed code threw, its exception is wrapped and rethrown. The remoting lease for the proxy is
 * shortened.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Core.WindowsSecurityInfrastructure
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Runtime.Remoting.Lifetime;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Permissions;
    using System.Threading;
    using ValteMex.Orion.ActiveDiagnostics.Common;

    internal class OidLookup : MarshalByRefObject
    {
        private const string SignedDataOid = "1.2.840.113549.1.7.2";
        private static readonly TimeSpan MeasureTimeout = TimeSpan.FromSeconds(30);

        public static long MeasureLookupTimeInSepareteThreadInDomain(AppDomain domain)
        {
            // The measurement is invoked through the proxy, so it runs on a thread of the given
            // domain.
            OidLookup lookup = (OidLookup)domain.CreateInstanceFromAndUnwrap(typeof(OidLookup).Assembly.CodeBase, typeof(OidLookup).FullName);
            return lookup.MeasureInOwnDomain();
        }

        public long MeasureInOwnDomain()
        {
            return MeasureLookupTimeInSepateThread();
        }

        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            ILease lease = (ILease)base.InitializeLifetimeService();

            if (lease != null &&
                lease.CurrentState == LeaseState.Initial)
            {
                // The lease starts at one minute, each call renews it to at least two seconds, and
                // sponsors get two minutes to answer. The values are set only in the Initial state
                // because lease properties cannot be changed once the lease is active.
                lease.InitialLeaseTime = TimeSpan.FromMinutes(1);
                lease.SponsorshipTimeout = TimeSpan.FromMinutes(2);
                lease.RenewOnCallTime = TimeSpan.FromSeconds(2);
            }

            return lease;
        }

        private static long MeasureLookupTimeInSepateThread()
        {
            // Both locals are written by the worker thread and read here only after Join returns
            // or after the timeout.
            long? duration = null;
            Exception error = null;

            Thread thread = new Thread(
                () =>
                {
                    try
                    {
                        duration = MeasureLookupTime();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                });

            thread.Start();
            if (!thread.Join(MeasureTimeout))
            {
                thread.Abort();
                // A stalled lookup is therefore reported as 30000 milliseconds rather than as an
                // error.
                duration = (long)MeasureTimeout.TotalMilliseconds;
            }

            // Duration is still null only when the worker caught an exception.
            if (duration == null)
            {
                throw new Exception("Failed to measure Oid Lookup", error);
            }

            return duration.Value;
        }

        private static long MeasureLookupTime()
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            // Only the construction is timed; the object itself is discarded.
            new Oid(SignedDataOid);
            stopwatch.Stop();

            // Whole milliseconds are reported, so a lookup shorter than one millisecond reports 0.
            return stopwatch.ElapsedMilliseconds;
        }
    }
}
