/*
 * Sends named OIP events with optional success and force flags, sets the opt-in, and flushes or
 * finalizes sending.
 */
namespace ValteMex.Administration.Common.OIP
{
    public interface IOipHandler
    {
        void SendEvent(string name, string message, bool success = true, bool forceSending = false);
        void SetOipOptIn(bool canSend);
        void FlushCachedData();
        void FinalizeSending();
    }
}
