/*
 * Exposes the SNMP OID encoding setting, defaulting to "auto" and not overridable per server. The
 * constructor forwards the inherited SettingsChanged event to the public Changed event so that
 * listeners can subscribe through the interface.
 */
using System;

namespace ValteMex.Orion.Core.Common.Settings
{   
    using ValteMex.Settings;
    
    public class SnmpSettings : SettingsBase, ISnmpSettings
    {   
        private SnmpSettings()
        {
            // The null-conditional invoke makes the forwarding a no-op when nothing is subscribed
            // to Changed.
            this.SettingsChanged += (sender, e) => this.Changed?.Invoke(sender, e);
        }
        
        private static readonly Lazy<ISnmpSettings> instance = new Lazy<ISnmpSettings>(() => new SnmpSettings());

        public static Func<ISnmpSettings> Factory = () => instance.Value;

        public static ISnmpSettings Instance => Factory();

        [Setting(Default = "auto", Description = "SNMP OIDs encoding",
            ServiceRestartDependencies = new[]
            {
                "SWCollectorService",
                "SWJobEngineSvc2",
                "ValteMexCortex"
            }, AllowServerOverride = false)]
        public string Encoding { get; internal set; }

        public event EventHandler<SettingsChangedEventArgs> Changed;
    }
}
