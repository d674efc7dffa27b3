/*
 * Declares four service contracts: looking up the current user, recording log-ingestion events and
 * showing or hiding notifications, SWIS query preferences, and web and log viewer tuning settings.
 */
using System;
using ValteMex.Orion.LogMgmt.Common.Diagnostics;

namespace ValteMex.Orion.LogMgmt.Common
{
	public interface IIdentityProvider
	{
		string GetCurrentUser();
	}
    
    public interface IOrionLogEventHelper
    {
        void ClearEventCache();

        void RecordDuplicateMappingEvent(string logSourceType, string ipAddress);
        
        void RecordUnmonitoredNodeEvent(string logSourceType, string ipAddress);
        void RecordUnmonitoredLogNodeEvent(string logSourceType, string ipOrName, int nodeId);

        void RecordUnlicensedLogSourceType(string logSourceType);

        void RecordSecureSyslogServiceError(string subject, string errors, string remoteIp);

        void RecordEnsurePartitionFailedEvent();

        /// <summary>
        /// The shorter overload takes only the id and message, and the longer one adds an
        /// ensureUrlLanguage flag; both return a bool.
        /// </summary>
        bool ShowNotification(Guid notificationId, string message);

        bool ShowNotification(Guid notificationId, string message, bool ensureUrlLanguage);

        bool HideNotification(Guid notificationId);

        void WriteEvent(string eventMessage, int eventType);
        /// <summary>
        /// Carries the timed-out rule's name and id, the node's caption and id, the timeout and the
        /// rule builder URI parameters.
        /// </summary>
        void RecordRegexTimedOutEvent(string ruleName, string nodeCaption, TimeSpan timeout, Guid ruleId, int nodeId, string ruleBuilderUriParameters);
        void RecordRuleInitializationFailedEvent();
        void RecordFieldInitializationFailedEvent();
    }
    
    public interface ISwisSettings
    {
        bool FullTextSearchIsPreferred { get; }

        bool ConvertLikeToSearchText { get; }
    }
    
    /// <summary>
    /// Except for UpdateIsEvaluationEnabled, every member is read-only, giving timeouts, cache
    /// durations, log viewer query and histogram limits, and display options.
    /// </summary>
    public interface IWebSettings
    {
        TimeSpan WebApiTimeOut { get; }

        TimeSpan HistogramAndFilterCountCacheDuration { get; }

        TimeSpan LogEntryCacheDuration { get; }

        int LogViewerEntriesToQuery { get; }

        int LogViewerMaxEntriesToDownload { get; }

        double LogViewerQueryEntriesAggressivenessFactor { get; }

        int LogViewerHistogramSamplesCount { get; }

        int LogViewerHistogramSampleSplitMaxSegmentsLimit { get; }

        TimeSpan LogViewerHistogramSampleSplitTimeInterval { get; }

        string LogViewerDisabledFilters { get; }

        bool LogViewerShowAllFilters { get; }

        bool DisplayNodeNameWithNodeId { get; }

        bool IsEvaluationEnabled { get; }

        /// <summary>
        /// The only member of IWebSettings that changes state, updating the value that
        /// IsEvaluationEnabled reports.
        /// </summary>
        void UpdateIsEvaluationEnabled(bool value);

	}

}
