/*
 * Base for UDP pollers: the public DoPoll checks and stores the global settings, node settings and
 * credentials, then hands off to the subclass's DoPoll overload.
 */
using System;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.NTM.Pollers.Roles.VoIP;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers
{
    public abstract class UdpPollerBase : PollerBase
    {
        protected Credential Credentials { get; set; }
        protected UdpGlobalSettings GlobalSettings { get; set; }
        protected UdpSettings Settings { get; set; }

        protected abstract PollerResultBase DoPoll(PollerSettingsBase pollerSettings);

        public override PollerResultBase DoPoll(GlobalSettingsBase globalSettings, SettingsBase nodeSettings,
            PollerSettingsBase pollerSettings, Credential credentials)
        {
            // Wrong settings types throw ArgumentException before any state is stored.
            if (!(globalSettings is UdpGlobalSettings))
                throw new ArgumentException("globals");
            if (!(nodeSettings is UdpSettings))
                throw new ArgumentException("settings");

            Credentials = credentials;
            GlobalSettings = (UdpGlobalSettings) globalSettings;
            Settings = (UdpSettings) nodeSettings;

            // Subclasses read GlobalSettings and Settings, which are set just above.
            return DoPoll(pollerSettings);
        }
    }
}
