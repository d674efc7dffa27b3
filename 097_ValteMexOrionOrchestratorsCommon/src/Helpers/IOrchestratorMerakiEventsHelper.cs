/*
 * Declares one parameterless method for writing a rate-limit-reached event.
 */
namespace ValteMex.Orion.Orchestrators.Common.Helpers
{
    public interface IOrchestratorMerakiEventsHelper
    {
        void WriteMerakiRateLimitReachedEvent();
    }
}
