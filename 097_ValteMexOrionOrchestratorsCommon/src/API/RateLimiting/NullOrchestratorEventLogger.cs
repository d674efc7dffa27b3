/*
 * Provides an event logger that does nothing, as a lazily created shared instance; the private
 * constructor makes Instance the only way to obtain one.
 */
namespace ValteMex.Orion.Orchestrators.Common.API.RateLimiting
{
    public class NullOrchestratorEventLogger : IOrchestratorEventLogger
    {
        static NullOrchestratorEventLogger instance;

        NullOrchestratorEventLogger()
        {
        }

        public static NullOrchestratorEventLogger Instance=> instance ?? (instance = new NullOrchestratorEventLogger());

        public void WriteOrchestratorEvent() 
        {
        }
    }
}
