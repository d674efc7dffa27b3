/*
 * Progress record passed by reference between the contract and the engine domain, with a state and
 * task counts.
 */
using System;

namespace ValteMex.Diagnostics.Contract
{
    [Serializable]
    public class ProgressInfo : MarshalByRefObject
    {
        public ProgressInfo()
        {
            LastUpdateDate = DateTime.Now;
            State = DiagnosticsState.NotStarted;
        }

        public DateTime LastUpdateDate { get; set; }
        public int CompletedTaskCount { get; set; }
        public int TotalTaskCount { get; set; }
        public DiagnosticsState State { get; set; }

        /// <summary>
        /// Returning null gives the remoting object no lease, so its proxy does not expire during
        /// long runs; only RemotingServices.Disconnect ends it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public bool IsFailedOrAborted
        {
            get
            {
                return State == DiagnosticsState.Error
                       || State == DiagnosticsState.Timeout
                       || State == DiagnosticsState.Cancelled;
            }
        }
    }

    public enum DiagnosticsState
    {
        NotStarted,
        Running,
        Error,
        Timeout,
        Finished,
        Cancelled
    }
}
