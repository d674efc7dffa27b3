/*
 * Base class for repair actions. A subclass supplies ActionName and Run. Callers use
 * PerformRepair, which runs the action and wraps any failure in RepairActionFailedException. Print
 * writes progress to a log named after the action.
 */
using System;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Analysis.RepairActions
{
    internal abstract class RepairActionBase
    {
        private readonly Log _log;
        
        public abstract string ActionName { get; }
        
        protected Log Log => _log;

        internal abstract void Run();
        
        public RepairActionBase()
        {
            // ActionName is virtual and is read here, before the derived constructor body runs. An
            // override that depended on state set in a subclass constructor would see that state
            // uninitialized.
            _log = new Log(ActionName);
        }
        
        /// <summary>
        /// PerformRepair catches every exception from Run, so callers only need to handle
        /// RepairActionFailedException. The original exception is kept as the inner exception.
        /// </summary>
        public void PerformRepair()
        {
            try
            {
                Run();
            }
            catch (Exception e)
            {
                throw new RepairActionFailedException("Repair action failed. See inner exception", e);
            }
        }

        protected void Print(string message)
        {
            _log.Info(message);
        }
    }
}
