using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Pollers.Framework
{
    /// <summary>
    /// What the executors hold a poller by: its description, one poll, and a cancel of a poll
    /// under way.
    /// </summary>
    public interface IPoller
    {
        PollerDescription Description { get; }

        PollerResultBase DoPoll(GlobalSettingsBase globalSettings, SettingsBase nodeSettings,
            PollerSettingsBase pollerSettings, Credential credentials);

        void Cancel();
    }

    public abstract partial class PollerBase : IPoller
    {
        /// <summary>
        /// A synchronous poll has nothing to stop.
        /// </summary>
        public virtual void Cancel()
        {
        }

        protected void LogPoll(string oid)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Polling {0}: {1}", Description, oid);
            }
        }
    }
}
