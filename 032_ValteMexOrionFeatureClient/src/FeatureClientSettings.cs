/*
 * Declares the Feature.Client setting group with one TimeSpan, how long the feature set stays
 * cached, defaulting to three minutes and not overridable from the server.
 */
namespace ValteMex.Orion.Feature.Client
{
    using System;
    using Settings;

#pragma warning disable CA1812

    [SettingGroup("Feature.Client")]
    internal class FeatureClientSettings : SettingsBase, IFeatureClientSettings
    {
        [Setting
        (
            Default = "00:03:00",
            Name = "Default Cache Expiration",
            Description = "Amount of time the feature set will be cached for.",
            AllowServerOverride = false)]
        public TimeSpan DefaultCacheExpiration { get; set; }
    }    

#pragma warning restore

}
