/*
 * Holds limits for SWIS URI query filtering: 20000 subquery ids, 2000 subquery bounds and a
 * preview search depth of 3. The first two allow server override and the third does not. Instance
 * returns the Factory delegate's result, which defaults to one Lazy-created object.
 */
namespace ValteMex.Orion.Core.Common.Settings
{   
    using System;
    using System.ComponentModel;
    
    using ValteMex.Settings;
    
    public class SwisUriQueryFilterSettings : SettingsBase, ISwisUriQueryFilterSettings
    {
        private SwisUriQueryFilterSettings() { }

        private static readonly Lazy<ISwisUriQueryFilterSettings> instance = new Lazy<ISwisUriQueryFilterSettings>(() => new SwisUriQueryFilterSettings());

        public static Func<ISwisUriQueryFilterSettings> Factory = () => instance.Value;

        public static ISwisUriQueryFilterSettings Instance => Factory();

        [Setting(Default = 20000, AllowServerOverride = true, ServiceRestartDependencies = new[] { "ValteMexAlertingServiceV2" })]
        public int MaxSubqueryIdCount { get; internal set; }

        [Setting(Default = 2000, AllowServerOverride = true, ServiceRestartDependencies = new[] { "ValteMexAlertingServiceV2" })]
        public int MaxSubqueryBoundsCount { get; internal set; }

        /// <summary>
        /// Per the description, 0 disables preview entirely; the default of 3 allows three levels
        /// of sub-entities.
        /// </summary>
        [Setting(Default = 3, AllowServerOverride = false, ServiceRestartDependencies = new[] { "ValteMexAlertingServiceV2", "Web Service", "OrionModuleEngine" }, 
            Description = "How deep Orion tries to parse entity properties for preview. 0 means that preview disabled.")]
        public int MaxSearchDepthOfSubentitiesToPreview { get; internal set; }
    }
}
