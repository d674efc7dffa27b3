/*
 * Wraps a poller result with a type label and an optional node id, copying the result's outcome
 * and error into its own settable properties.
 */
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers
{
    public class NtmPollerResultWrapper
    {
        public NtmPollerResultWrapper(PollerResultBase result, string type)
        {
            ResultType = type;
            // Error and Outcome are copied once here, so reassigning them on the wrapped result
            // later does not update the wrapper.
            Error = result.Error;
            Outcome = result.Outcome;
            Result = result;
        }

        public ResultState Outcome { get; set; }
        public ResultError Error { get; set; }
        public PollerResultBase Result { get; set; }
        public string ResultType { get; set; }
        public int? NodeId { get; set; }

        public override string ToString()
        {
            return string.Format("Node: {0}, Result: {1}", NodeId, Result.GetType().Name);
        }
    }
}
