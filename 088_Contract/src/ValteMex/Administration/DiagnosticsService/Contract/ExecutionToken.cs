/*
 * Serializable handle that pairs a run key with the state the run had when it started.
 */
using System;

namespace ValteMex.Administration.DiagnosticsService.Contract
{
    [Serializable]
    public class ExecutionToken
    {
        public Guid Key { get; set; }

        public DiagnosticsState StartState { get; set; }

        /// <summary>
        /// One shared instance with the Error start state; unlike DiagnosticsProgress.Error, every
        /// read returns this same object.
        /// </summary>
        public static readonly ExecutionToken Error = new ExecutionToken(Guid.Empty, DiagnosticsState.Error);

        public ExecutionToken(Guid key, DiagnosticsState state)
        {
            this.Key = key;
            this.StartState = state;
        }
    }
}
