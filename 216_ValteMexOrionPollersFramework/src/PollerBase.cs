using ValteMex.Logging;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Pollers.Framework
{
    /// <summary>
    /// A poller: polls one node with the global, node and poller settings and the credentials it is
    /// handed, and returns its result.
    /// </summary>
    public abstract partial class PollerBase
    {
        protected static readonly Log log = new Log();

        public abstract PollerDescription Description { get; }

        public abstract PollerResultBase DoPoll(GlobalSettingsBase globalSettings, SettingsBase nodeSettings,
            PollerSettingsBase pollerSettings, Credential credentials);

        protected virtual PollerResultBase CreateResultInstance()
        {
            return new PollerResultBase();
        }

        protected void LogPoll()
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Polling {0}", Description);
            }
        }
    }

    /// <summary>
    /// A poller (or a group of pollers) that can tell whether a node supports it.
    /// </summary>
    public interface IInventory
    {
        InventoryResultBase DoInventory(GlobalSettingsBase globalSettings, SettingsBase nodeSettings,
            InventorySettingsBase inventorySettings, Credential credentials);
    }
}
