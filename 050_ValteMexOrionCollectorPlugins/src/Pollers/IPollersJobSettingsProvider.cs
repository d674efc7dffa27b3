/*
 * Supplies the global settings for an update-polling context, and the settings and credentials for
 * a given entity.
 */
using ValteMex.Collector.Contract;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Orion.Collector.Plugins.Pollers
{
    public interface IPollersJobSettingsProvider
    {
        GlobalSettingsBase GetGlobalSettings(IUpdatePollingContext context);
        SettingsBase GetSettings(IUpdatePollingContext context, Entity entity);
        Credential GetCredentials(IUpdatePollingContext context, Entity entity);
    }
}
