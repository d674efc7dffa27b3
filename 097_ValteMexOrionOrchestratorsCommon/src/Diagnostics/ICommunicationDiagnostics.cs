/*
 * Declares counters for raw requests, timed sent requests, limit hits and other failures.
 */
namespace ValteMex.Orion.Orchestrators.Common.Diagnostics
{
    public interface ICommunicationDiagnostics
    {
        void RecordRawRequest();
        void RecordSentRequest(long elapsedTicks);
        void RecordLimitReached();
        void RecordOtherFailures();
    }
}
