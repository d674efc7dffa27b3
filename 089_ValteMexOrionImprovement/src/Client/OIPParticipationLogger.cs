using ValteMex.Logging;

namespace ValteMex.OrionImprovement.Client
{
    /// <summary>
    /// Records a change of the participation (opt-in) state, with the component that made it and
    /// why, in the log.
    /// </summary>
    public class OIPParticipationLogger
    {
        static readonly Log log = new Log();

        private readonly string source;

        public OIPParticipationLogger(string source)
        {
            this.source = source;
        }

        public void Log(bool participates, string reason)
        {
            log.InfoFormat("OIP participation set to {0} by {1}: {2}", participates, source, reason);
        }
    }
}
