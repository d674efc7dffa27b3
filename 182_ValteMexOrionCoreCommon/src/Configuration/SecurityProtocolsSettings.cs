/*
 * Exposes which SSL/TLS protocol versions are enabled, as settings in the
 * ValteMex.Orion.SecurityProtocols group, and combines them into one SecurityProtocolType value.
 * The instance is a lazily created singleton, and every flag names the same list of services as
 * restart dependencies.
 */
using System;
using System.Net;
using ValteMex.Settings;

namespace ValteMex.Orion.Core.Common.Configuration
{
    [SettingGroup("ValteMex.Orion.SecurityProtocols")]
    public class SecurityProtocolsSettings : SettingsBase, ISecurityProtocolsSettings
    {
        /// <summary>
        /// Lazy's default mode creates the instance only once, even when several threads touch it
        /// first at the same time.
        /// </summary>
        private static readonly Lazy<ISecurityProtocolsSettings> instance =
            new Lazy<ISecurityProtocolsSettings>(() => new SecurityProtocolsSettings());

        private SecurityProtocolsSettings()
        {
        }
        
        public static ISecurityProtocolsSettings Instance => instance.Value;

        /// <summary>
        /// Off by default; the three TLS flags default to on.
        /// </summary>
        [Setting(Default = false, Description = "Enable SSL 3.0", ServiceRestartDependencies = new[] {"SWJobEngineSvc2", "SWCollectorService", "ValteMexCortex", "ValteMexRecommendations", "OrionModuleEngine", "SWInfoServiceSvcV3", "ValteMexAlertingServiceV2", "ValteMexSyslogService", "ValteMexTrapService", "ValteMexAgent64" })]
        public bool EnableSsl3 { get; internal set; }

        [Setting(Default = true, Description = "Enable TLS 1.0", ServiceRestartDependencies = new[] {"SWJobEngineSvc2", "SWCollectorService", "ValteMexCortex", "ValteMexRecommendations", "OrionModuleEngine", "SWInfoServiceSvcV3", "ValteMexAlertingServiceV2", "ValteMexSyslogService", "ValteMexTrapService", "ValteMexAgent64" })]
        public bool EnableTls10 { get; internal set; }

        [Setting(Default = true, Description = "Enable TLS 1.1", ServiceRestartDependencies = new[] {"SWJobEngineSvc2", "SWCollectorService", "ValteMexCortex", "ValteMexRecommendations", "OrionModuleEngine", "SWInfoServiceSvcV3", "ValteMexAlertingServiceV2", "ValteMexSyslogService", "ValteMexTrapService", "ValteMexAgent64" })]
        public bool EnableTls11 { get; internal set; }

        [Setting(Default = true, Description = "Enable TLS 1.2", ServiceRestartDependencies = new[] {"SWJobEngineSvc2", "SWCollectorService", "ValteMexCortex", "ValteMexRecommendations", "OrionModuleEngine", "SWInfoServiceSvcV3", "ValteMexAlertingServiceV2", "ValteMexSyslogService", "ValteMexTrapService", "ValteMexAgent64" })]
        public bool EnableTls12 { get; internal set; }

        /// <summary>
        /// Starts from SystemDefault, which is zero, and ORs in each enabled flag. With the
        /// defaults the result is Tls | Tls11 | Tls12; with every flag off it stays SystemDefault,
        /// leaving the choice to the operating system. The flags are read from Instance rather than
        /// from this object.
        /// </summary>
        public SecurityProtocolType GetProtocols()
        {
            var protocols = (int)SecurityProtocolType.SystemDefault;

            if (Instance.EnableSsl3)
            {
                protocols |= (int)SecurityProtocolType.Ssl3;
            }

            if (Instance.EnableTls10)
            {
                protocols |= (int)SecurityProtocolType.Tls;
            }

            if (Instance.EnableTls11)
            {
                protocols |= (int)SecurityProtocolType.Tls11;
            }

            if (Instance.EnableTls12)
            {
                protocols |= (int)SecurityProtocolType.Tls12;
            }

            return (SecurityProtocolType)protocols;
        }
    }
}
