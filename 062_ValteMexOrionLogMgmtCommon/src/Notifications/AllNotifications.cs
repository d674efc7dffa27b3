/*
 * Builds the log-management notification descriptors lazily and exposes each through a read-only
 * static property. Each descriptor pairs a GUID from NotificationGuids with an event-type number
 * from EventTypes, two string keys and an optional knowledge-base URL. Each Lazy factory runs only
 * when its property is first read, so the URL lookup happens then and not when the type is
 * initialised. The default Lazy mode is thread-safe, so concurrent first reads still build one
 * instance that every caller shares.
 */
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.Models;
using System;

namespace ValteMex.Orion.LogMgmt.Common.Notifications
{
    internal class AllNotifications
    {
        /// <summary>
        /// The fifth constructor argument is the URL from GetMindTouchKbUrlLoc. The three
        /// descriptors that pass null in that position carry no link.
        /// </summary>
        private static readonly Lazy<OrionLogNotification> unmonitoredLogNodeNotification =
            new Lazy<OrionLogNotification>(() =>
                new OrionLogNotification(
                    NotificationGuids.UnmonitoredLogNodeNotification,
                    EventTypes.OrionLogUnmonitoredLogNode,
                    "UnmonitoredLogNodeNotification",
                    "EventType_Details_UnmonitoredLogNode",
                    GetMindTouchKbUrlLoc(131326)));

        private static readonly Lazy<OrionLogNotification> unmonitoredNodeNotification =
            new Lazy<OrionLogNotification>(() =>
                new OrionLogNotification(
                    NotificationGuids.UnmonitoredNodeNotification,
                    EventTypes.OrionLogUnmonitoredNode,
                    "UnmonitoredNodeNotification",
                    "EventType_OrionLogUnmonitoredNode",
                    null)
                 );

        private static readonly Lazy<OrionLogNotification> ruleLoadingFailed =
            new Lazy<OrionLogNotification>(() =>
            new OrionLogNotification(
                NotificationGuids.RuleLoadingFailed,
                EventTypes.OrionLogRuleInitializationFailed,
                "RuleLoadingFailed",
                "EventType_RuleInitializationFailed",
                null));

        private static readonly Lazy<OrionLogNotification> secureSyslogServiceError =
            new Lazy<OrionLogNotification>(() =>
                new OrionLogNotification(
                    NotificationGuids.SecureSyslogServiceError,
                    EventTypes.OrionLogSecureSyslogServiceError,
                    "SecureSyslogServiceError",
                    "EventType_SecureSyslogServiceError",
                    GetMindTouchKbUrlLoc(133824)));

        private static readonly Lazy<OrionLogNotification> unlicensedLogSourceTypeNotification =
            new Lazy<OrionLogNotification>(() =>
                new OrionLogNotification(
                    NotificationGuids.UnlicensedLogSourceTypeNotification,
                    EventTypes.OrionLogUnlicensedLogSourceType,
                    "UnlicensedLogSourceTypeNotification",
                    "EventType_OrionLogUnlicensedLogSourceType",
                    GetMindTouchKbUrlLoc(130171)));

        private static readonly Lazy<OrionLogNotification> duplicateMappingNotification =
            new Lazy<OrionLogNotification>(() =>
                new OrionLogNotification(
                    NotificationGuids.DuplicateMappingNotification,
                    EventTypes.OrionLogDuplicateMapping,
                    "DuplicateMappingNotification",
                    "EventType_OrionLogDuplicateMapping",
                    GetMindTouchKbUrlLoc(111734)));

        /// <summary>
        /// Turns a knowledge-base article number into a URL through the shared link helper. It is
        /// called only from inside the Lazy factories, so it runs at most once for each descriptor
        /// that uses it.
        /// </summary>
        private static string GetMindTouchKbUrlLoc(int kbNumber)
        {
            // The locale scope object is disposed after the helper returns its URL, and also if
            // the helper throws, so the primary-locale setting applies only to this one lookup.
            using (LocaleThreadState.EnsurePrimaryLocale())
            {
                return KnowledgebaseLinkHelper.GetMindTouchKBUrl(kbNumber);
            }
        }

        private static readonly Lazy<OrionLogNotification> ensurePartitionsFailed =
            new Lazy<OrionLogNotification>(() =>
                new OrionLogNotification(
                    NotificationGuids.EnsurePartitionsFailed,
                    EventTypes.OrionLogEnsurePartitionsFailed,
                    "EnsurePartitionsFailed",
                    "EventType_EnsurePartitionsFailed",
                    null));

        /// <summary>
        /// Reading any of these properties creates its descriptor on the first call and returns
        /// that same instance afterwards.
        /// </summary>
        internal static OrionLogNotification UnmonitoredLogNodeNotification => AllNotifications.unmonitoredLogNodeNotification.Value;
        internal static OrionLogNotification UnmonitoredNodeNotification => AllNotifications.unmonitoredNodeNotification.Value;
        internal static OrionLogNotification RuleLoadingFailed => AllNotifications.ruleLoadingFailed.Value;
        internal static OrionLogNotification SecureSyslogServiceError => AllNotifications.secureSyslogServiceError.Value;
        internal static OrionLogNotification UnlicensedLogSourceTypeNotification => AllNotifications.unlicensedLogSourceTypeNotification.Value;
        internal static OrionLogNotification DuplicateMappingNotification => AllNotifications.duplicateMappingNotification.Value;
        internal static OrionLogNotification EnsurePartitionsFailed => AllNotifications.ensurePartitionsFailed.Value;
    }
}
