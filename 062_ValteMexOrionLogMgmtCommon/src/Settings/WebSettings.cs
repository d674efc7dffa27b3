/*
 * Declares the web API and log viewer settings of the LogManagement.WebApi.WebSettings group as
 * typed properties. Each property has a Setting attribute giving its stored name, its default text
 * and a description. The setters are internal, so only this assembly assigns the values.
 * UpdateIsEvaluationEnabled is the one write path here: it stores a new IsEvaluationEnabled value
 * through the injected settings DAL.
 */
using ValteMex.Settings;
using System;

namespace ValteMex.Orion.LogMgmt.Common.Settings
{
    /// <summary>
    /// The group name must stay identical to the key prefix built in UpdateIsEvaluationEnabled, or
    /// that write targets a different setting.
    /// </summary>
    [SettingGroup("LogManagement.WebApi.WebSettings")]
    public class WebSettings : SettingsBase, IWebSettings
    {
        private readonly ISettingsDal settingsDal;

        public WebSettings(ISettingsDal settingsDal)
        {
            this.settingsDal = settingsDal;
        }

        /// <summary>
        /// TimeSpan defaults use hours:minutes:seconds, so 00:01:00 is one minute, 00:15:00 is
        /// fifteen minutes and 00:05:00 is five minutes.
        /// </summary>
        [Setting(Name = "WebApiTimeOut", Default = "00:01:00", Description = "Set the Web Api connection timeout.")]
        public TimeSpan WebApiTimeOut { get; internal set; }

        [Setting(Name =  "HistogramAndFilterCountCacheDuration", Default = "00:15:00", Description = "Set how long to keep results of performed queries for loading Histogram and Filter Counts (to reduce stress on database).")]
        public TimeSpan HistogramAndFilterCountCacheDuration { get; internal set; }

        [Setting(Name = "LogEntryCacheDuration", Default = "00:05:00", Description = "Set how long to keep results of performed queries for loading Log Entries (to reduce stress on database).")]
        public TimeSpan LogEntryCacheDuration { get; internal set; }

        [Setting(Name = "LogViewerEntriesToQuery", Default = "1000", Description = "Maximum log entries to query from the database for display in the LogViewer.")]
        public int LogViewerEntriesToQuery { get; internal set; }

        [Setting(Name = "LogViewerMaxEntriesToDownload", Default = "250000", Description = "Maximum number of log entries that can be downloaded from the database via LogViewer.")]
        public int LogViewerMaxEntriesToDownload { get; internal set; }

        [Setting(Name = "LogViewerQueryEntriesAggressivenessFactor", Default = "1.1", Description = "Factor at which queries are made for log entries based on estimates from histogram query.")]
        public double LogViewerQueryEntriesAggressivenessFactor { get; internal set; }

        [Setting(Name = "LogViewerHistogramSamplesCount", Default = "30", Description = "Samples count in LogViewer histogram.")]
        public int LogViewerHistogramSamplesCount { get; internal set; }

        [Setting(Name = "LogViewerHistogramSampleSplitMaxSegmentsLimit", Default = "20", Description = "Limit for number of guessed sub-queries based on EPS. If LogViewer finds that this limit can be reached, it queries minimum time range limit instead (if applicable).")]
        public int LogViewerHistogramSampleSplitMaxSegmentsLimit { get; internal set; }

        [Setting(Name = "LogViewerHistogramSampleSplitTimeInterval", Default = "00:15:00", Description = "To avoid many small queries guessed by EPS, this interval is used as minimal time range of a sub-query. It is used only for samples bigger than given value.")]
        public TimeSpan LogViewerHistogramSampleSplitTimeInterval { get; internal set; }

        /// <summary>
        /// This is the only setting here that declares a restart dependency, naming the web
        /// service.
        /// </summary>
        [Setting(Name = "LogViewerDisabledFilters", Default = "", Description = "List of disabled FilterID in LogViewer separated by comma.", ServiceRestartDependencies = new[] { "Web Service" })]
        public string LogViewerDisabledFilters { get; internal set; }

        /// <summary>
        /// The boolean settings give their defaults as bool literals, while the others use strings.
        /// </summary>
        [Setting(Name = "LogViewerShowAllFilters", Default = false, Description = "When enabled, log viewer displays all available filters without relation to time period nor existing log entries.")]
        public bool LogViewerShowAllFilters { get; internal set; }

        [Setting(Name = "DisplayNodeNameWithNodeId", Default = false, Description = "When enabled, log viewer displays node names with NodeID appended in parentheses.")]
        public bool DisplayNodeNameWithNodeId { get; internal set; }

        [Setting(Name = "IsEvaluationEnabled", Default = true, Description = "When enabled, log viewer displays the Upgrade to Log Analyzer button; otherwise it is hidden.")]
        public bool IsEvaluationEnabled { get; internal set; }

        /// <summary>
        /// Writes the key "LogManagement.WebApi.WebSettings.IsEvaluationEnabled" with
        /// value.ToString(), which is "True" or "False". The IsEvaluationEnabled property on this
        /// instance is not changed by the call.
        /// </summary>
        public void UpdateIsEvaluationEnabled(bool value)
        {
            settingsDal.UpdateSettingValue($"LogManagement.WebApi.WebSettings.{nameof(IsEvaluationEnabled)}", value.ToString());
        }
    }
}
