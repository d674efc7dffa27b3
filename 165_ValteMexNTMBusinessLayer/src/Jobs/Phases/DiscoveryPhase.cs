/*
 * Runs discovery from the shared configuration and storage, forwards the engine's progress events
 * to the handler given by the job, and blocks until the run signals completion.
 */
using ValteMex.NTM.Discovery;

using ValteMex.Logging;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Common.CodeStructures;
using ValteMex.NTM.Data;
using ValteMex.NTM.Discovery.Interfaces;
using ValteMex.NTM.Discovery.Models;

namespace ValteMex.NTM.BusinessLayer.Jobs.Phases
{
    /// <summary>
    /// Class representing discovery phase.
    /// </summary>
    internal class DiscoveryPhase : TopologyJobPhase
    {
        /// <summary>
        /// Set under syncRoot in Execute and read under it in Cancel, so Cancel sees either no run
        /// or a started one.
        /// </summary>
        private IDiscoveryRun run;

        private readonly Log log = new Log();
        private readonly object syncRoot = new object();

        public DiscoveryPhase(GenericServiceContainer services, System.Action<object, System.EventArgs> progressHandler)
            : base(services, progressHandler)
        { }
        public override void Execute()
        {
            log.Debug("Discovery phase started");
            var configuration = sharedServices.GetService<NTMDiscoveryJobConfiguration>();
            var store = sharedServices.GetService<StoreBase>();

            var factory = new DirectDataAccessorsFactory();
            factory.Initialize(store);

            var discoveryEngine = new DiscoveryEngine(configuration, factory);

            lock (syncRoot)
            {
                run =
                    discoveryEngine.RunDiscovery(
                        (sender, args) =>
                        {
                            progressHandler(sender, args);
                        });
            }

            // The wait happens outside the lock, so Cancel can take the lock and cancel the run
            // while Execute is blocked here.
            run.WaitObject.WaitOne();
            log.Debug("Discovery phase successfully completed.");
        }
        public override void Cancel()
        {
            lock (syncRoot)
            {
                // A Cancel that comes before the run exists does nothing here; the job's abort
                // flag then keeps later phases from starting.
                if (run != null)
                {
                    run.Cancel();
                }
            }

        }
    }
}
