/*
 * Declares two settings in the Swis group that shape SWIS text search: whether full-text search is
 * preferred for SEARCHTEXT, and whether LIKE is converted into it.
 */
using ValteMex.Settings;

namespace ValteMex.Orion.LogMgmt.Common.Settings
{
    [SettingGroup("LogManagement.Swis.SwisSettings")]
    public class SwisSettings : SettingsBase, ISwisSettings
    {
        #region Settings

        [Setting(
            Name = "FullTextSearchIsPreferred",
            Default = true,
            Description = "Define whether SWIS will use FTS as preferred method for function SEARCHTEXT.")]
        public bool FullTextSearchIsPreferred { get; internal set; }

        /// <summary>
        /// Only this setting sets AllowServerOverride explicitly, to false, and names a service for
        /// restart. FullTextSearchIsPreferred declares neither.
        /// </summary>
        [Setting(
            Name = "ConvertLikeToSearchText",
            Default = false,
            Description = "Define whether SWIS will convert like operator to SEARCHTEXT function.",
            AllowServerOverride = false,
            ServiceRestartDependencies = new[] { "SWInfoServiceSvcV3" }
        )]
        public bool ConvertLikeToSearchText { get; internal set; }

        #endregion
    }
}
