/*
 * Holds the common log-management settings and relays the base class's SettingsChanged event as
 * the parameterless FeatureSettingsChanged event. The constructor wires up the relay, so it is in
 * place on every instance before any change can be raised. One set of properties serves all the
 * settings interfaces the class implements.
 */
using System;
using System.ComponentModel;

using ValteMex.Orion.LogMgmt.Common.Maintenance;
using ValteMex.Orion.LogMgmt.Common.Utility;
using ValteMex.Orion.LogMgmt.Shared.Utility;
using ValteMex.Settings;

namespace ValteMex.Orion.LogMgmt.Common.Settings
{
    [SettingGroup("LogManagement.Common.Settings")]
    public class Settings : SettingsBase, ICommonSettings, ISharedSettings, IMaintenanceSettings, IFeatureSettings, IRulesMigrationSettings
    {
        #region Constructors

        public Settings()
        {
            // The handler ignores its sender and arguments and does no filtering. A change to any
            // setting here, not only LogFilesCollectionEnabled, raises FeatureSettingsChanged.
            SettingsChanged += (s, e) =>
            {
                // With no subscribers, the null-conditional call does nothing instead of throwing
                // a NullReferenceException.
                FeatureSettingsChanged?.Invoke();
            };
        }

        #endregion

        #region Settings

        [Setting(
            Name = "CheckLicenseInterval",
            Default = "00:01:00",
            Description = "Interval in which license is checked regularly")]
        public TimeSpan CheckLicenseInterval { get; internal set; }
        
        [Setting(
            Name = "DnsPrelookupInterval",
            Default = "00:10:00",
            Description = "Interval in which DNS prelookup is executed regularly")]
        public TimeSpan DnsPrelookupInterval { get; internal set; }

        /// <summary>
        /// The Name string differs from the property name, so a text search for one will not find
        /// the other.
        /// </summary>
        [Setting(
            Name = "ExcludeLoopbackIps",
            Default = true,
            Description = "Exclude non-routable IP addresses (e.g.. loopback, multicast, link-local etc.) from DNS lookup results")]
        public bool ExcludeNonroutableIps { get; internal set; }
        
        [Setting(
            Name = "ExcludedMaintenanceTasks",
            Default = MaintenanceTasks.None,
            Description = "The set of daily maintenance tasks to exclude.")]
        public MaintenanceTasks ExcludedMaintenanceTasks { get; internal set; }

        [Setting(
            Name = "LogFilesCollectionEnabled",
            Default = true,
            Description = "Toggle for 'Log files collection' feature")]
        public bool LogFilesCollectionEnabled { get; internal set; }
        
        [Setting(
            Name ="PerformLegacyRulesMigration",
            Default = true,
            Description = "Flag that indicates whether legacy rules needs to be migrated during Configuration Wizard run. Reruning the migration cause duplication of migrated rules.")]
        public bool PerformLegacyRulesMigration { get; internal set; }

        #endregion

        /// <summary>
        /// A field-like event whose only raiser in this class is the relay set up in the
        /// constructor.
        /// </summary>
        public event Action FeatureSettingsChanged;
    }
}
