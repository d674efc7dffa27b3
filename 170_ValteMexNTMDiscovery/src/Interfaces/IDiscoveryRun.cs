/*
 * Contract for one discovery run: the caller starts it with a job starter, may cancel it, hears
 * status changes through an event, and reads its completion flag, wait handle and results.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ValteMex.NTM.Discovery.Models;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Discovery.Contract;

namespace ValteMex.NTM.Discovery.Interfaces
{
    public interface IDiscoveryRun
    {
        bool Finished { get; }
        WaitHandle WaitObject { get; }
        event EventHandler<DiscoveryStatusArgs> OnStatusChanged;
        DiscoveryRun DiscoveryResult { get; }
        IList<DiscoveryPluginResultBase> PluginResults { get; }
        void Start(DiscoveryJobStarter jobStarter);
        void Cancel();
    }
}
