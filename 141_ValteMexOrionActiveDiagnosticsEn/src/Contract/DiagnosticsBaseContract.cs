/*
 * Serves as the base for the remotable contract types, exposing a diagnostic's display names and
 * status. It also sets the .NET Remoting lease that controls how long a remoted instance stays
 * alive.
 */
using ValteMex.Orion.ActiveDiagnostics.Common;
using System;
using System.Runtime.Remoting.Lifetime;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Contract
{
    public class DiagnosticsBaseContract 
        :
        MarshalByRefObject
    {
        private readonly IDiagnostic _diag;

        internal DiagnosticsBaseContract(IDiagnostic diag)
        {
            _diag = diag;
        }

        public override object InitializeLifetimeService()
        {
            // Lease times can only be changed while the lease is still in its Initial state, so
            // they are set only then.
            ILease lease = (ILease)base.InitializeLifetimeService();

            if (lease != null && lease.CurrentState == LeaseState.Initial)
            {
                // The lease starts at 30 minutes, and each remote call extends it to at least 10
                // seconds remaining. A sponsor gets 2 minutes to answer a renewal request before
                // the object is released.
                lease.InitialLeaseTime = TimeSpan.FromMinutes(30);
                lease.SponsorshipTimeout = TimeSpan.FromMinutes(2);
                lease.RenewOnCallTime = TimeSpan.FromSeconds(10);
            }
            return lease;
        }

        public string DisplayName
        {
            get { return _diag.DisplayName; }
        }

        public string DisplayNameInDefaultLocale
        {
            get { return _diag.DisplayNameInDefaultLocale; }
        }

        public int CurrentStatus
        {
            // The status enum is exposed as its underlying integer value.
            get { return (int) _diag.CurrentStatus; }
        }
    }
}
