/*
 * Writes events and notifications about log-management problems while suppressing repeats. Each
 * Record method builds a cache key from the event's resource id plus the values that tell
 * occurrences apart, then calls RecordEvent. Under a lock, RecordEvent skips keys already seen,
 * formats the localized template, writes the event and remembers the key. Most Record methods then
 * call GenerateNotification, which adds or reopens a single notification of that type.
 * ShowNotification and HideNotification manage notifications by id directly. The engine name is
 * filled only when the container calls Initialize, and it stays empty in keys and messages until
 * then.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Castle.Core;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.BusinessLayer;
using ValteMex.Orion.Core.Common.Proxy.BusinessLayer;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.LogMgmt.Common.Location;
using ValteMex.Orion.LogMgmt.Strings;
using Resources = ValteMex.Orion.LogMgmt.Strings.Resources;


namespace ValteMex.Orion.LogMgmt.Common.Notifications
{
    public class OrionLogEventHelper : IOrionLogEventHelper, IInitializable
    {
        #region Constants
        private static readonly Log Log = new Log();
        /// <summary>
        /// Format string for the notification link; {0} receives the event type id so the link
        /// points at events of that type.
        /// </summary>
        private const string NotificationToEventsUrl = "/orion/netperfmon/events.aspx?eventType={0}";
        #endregion

        #region Private fields

        private readonly ICoreBusinessLayerProxyCreator coreBlCreator;
        /// <summary>
        /// Notification types fetched by id. A null result is stored as well, so an unknown type is
        /// not queried again.
        /// </summary>
        private readonly Dictionary<Guid, NotificationItemType> notificationTypes = new Dictionary<Guid, NotificationItemType>();
        private readonly ILocatorServices locatorServices;

        /// <summary>
        /// Keys of events already written, compared case-insensitively. It only grows until
        /// ClearEventCache empties it, and entries are removed nowhere else.
        /// </summary>
        private readonly HashSet<string> eventCache = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Upper-cased machine name, set in Initialize. It is empty before that, or if the name
        /// cannot be read.
        /// </summary>
        private string engineName = string.Empty;
        /// <summary>
        /// Filled lazily by ServiceName with the current process name.
        /// </summary>
        private string serviceName;
        #endregion

        public OrionLogEventHelper(ILocatorServices locatorServices) :
            this(CoreBusinessLayerProxyCreatorFactory.GetCreator(), locatorServices)
        {

        }

        /// <summary>
        /// Lets tests or callers inject the business-layer proxy creator; the public constructor
        /// uses the default creator.
        /// </summary>
        internal OrionLogEventHelper(ICoreBusinessLayerProxyCreator coreBlCreator, ILocatorServices locatorServices)
        {
            this.coreBlCreator = coreBlCreator ?? throw new ArgumentNullException("coreBlCreator");
            this.locatorServices = locatorServices ?? throw new ArgumentNullException("locatorServices");

            Log.Info("Created OrionLogEventHelper");
        }

        #region Castle Initialize
        void IInitializable.Initialize()
        {
            Log.Info("Initializing " + GetType().Name);

            try
            {
                engineName = Environment.MachineName.ToUpperInvariant();
            }
            catch (InvalidOperationException ioe)
            {
                Log.Warn("Machine name cannot be obtained", ioe);
            }
        }
        #endregion

        #region Methods.Public
        /// <summary>
        /// Writes immediately, with no duplicate suppression and no notification, unlike the Record
        /// methods.
        /// </summary>
        public void WriteEvent(string eventMessage, int eventType)
        {
            BusinessLayerOrionEvent.WriteEvent(eventMessage, eventType);
        }

        public bool ShowNotification(Guid notificationId, string message)
        {
            return ShowNotification(notificationId, message, false);
        }

        /// <summary>
        /// The notification id also serves as its type id, so there is at most one such
        /// notification per type. Returns false when an existing notification has already been
        /// acknowledged.
        /// </summary>
        public bool ShowNotification(Guid notificationId, string message, bool ensureUrlLanguage)
        {
            NotificationItem item = CreateNotificationItem(message, notificationId, notificationId, ensureUrlLanguage);
            return UpdateNotification(item);
        }

        public bool HideNotification(Guid notificationId)
        {
            return RemoveNotification(notificationId);
        }
        #endregion

        #region Methods.Private
        /// <summary>
        /// Throws KeyNotFoundException when the type is unknown. With ensureUrlLanguage, the type's
        /// details URL is used as a format string whose {0} is replaced by the help-link language
        /// resource.
        /// </summary>
        private NotificationItem CreateNotificationItem(string message, Guid id, Guid typeId, bool ensureUrlLanguage)
        {
            NotificationItemType type = GetNotificationType(typeId);
            if (type == null)
            {
                throw new KeyNotFoundException(string.Format("Notification type {0} was not found", typeId));
            }

            string url = type.DetailsUrl;

            if (ensureUrlLanguage)
            {
                url = string.Format(url, Resources.HelpLinkLanguage);
            }

            return new NotificationItem(
                                id,
                                message,
                                message,
                                DateTime.UtcNow,
                                false,
                                typeId,
                                url,
                                null,
                                null);
        }

        private bool UpdateNotification(NotificationItem item)
        {
            // The empty error callback discards errors reported through it. Exceptions thrown by
            // the calls below still propagate to the caller.
            using (ICoreBusinessLayer coreBl = coreBlCreator.Create((ex) => { }))
            {
                NotificationItem existing = coreBl.GetNotificationItemById(item.Id);

                if (existing == null)
                {
                    coreBl.InsertNotificationItem(item);
                    return true;
                }
                else if (existing.AcknowledgedAt != null)
                {
                    return false;
                }
                else
                {
                    coreBl.UpdateNotificationItem(item);
                    return true;
                }
            }
        }

        private bool RemoveNotification(Guid notificationId)
        {
            using (ICoreBusinessLayer coreBl = coreBlCreator.Create((ex) => { }))
            {
                return coreBl.DeleteNotificationItemById(notificationId);
            }
        }

        /// <summary>
        /// The remote lookup runs outside the lock, so two threads can fetch the same type at once;
        /// the last write wins, which is harmless because both store the same lookup.
        /// </summary>
        private NotificationItemType GetNotificationType(Guid typeId)
        {
            NotificationItemType type;
            lock (notificationTypes)
            {
                if (notificationTypes.TryGetValue(typeId, out type))
                {
                    return type;
                }
            }

            using (ICoreBusinessLayer coreBl = coreBlCreator.Create((ex) => { }))
            {
                type = coreBl.GetNotificationItemTypeById(typeId);
            }

            lock (notificationTypes)
            {
                notificationTypes[typeId] = type;
            }

            return type;
        }

        /// <summary>
        /// After clearing, every event can be written and notified again, for example on a rule
        /// reload.
        /// </summary>
        public void ClearEventCache()
        {
            lock (eventCache)
            {
                eventCache.Clear();
            }
        }

        /// <summary>
        /// The key ties the event to the source type and engine. For type "X" on engine "E" it is
        /// "resourceId:X:E", so each pair is reported once until the cache is cleared.
        /// </summary>
        public void RecordUnlicensedLogSourceType(string logSourceType)
        {
            // The display name is used in the message, but the raw type is used in the key, so
            // localization does not affect deduplication.
            string logSourceTypeName = this.GetLogSourceTypeName(logSourceType);
            var cacheId = string.Format("{0}:{1}:{2}", AllNotifications.UnlicensedLogSourceTypeNotification.EventResourceId, logSourceType, engineName);
            var success = RecordEvent(
                AllNotifications.UnlicensedLogSourceTypeNotification.EventType,
                AllNotifications.UnlicensedLogSourceTypeNotification.EventResourceId,
                (template, engineName) => string.Format(template, logSourceTypeName, engineName, AllNotifications.UnlicensedLogSourceTypeNotification.EventMoreInfoUrl),
                cacheId);
            if (success)
            {
                GenerateNotification(AllNotifications.UnlicensedLogSourceTypeNotification, logSourceTypeName);
            }
        }

        /// <summary>
        /// Keyed by source type, address and engine, so each unmonitored address is reported once
        /// per type and engine.
        /// </summary>
        public void RecordUnmonitoredNodeEvent(string logSourceType, string ipAddress)
        {
            string logSourceTypeName = this.GetLogSourceTypeName(logSourceType);
            var cacheId = string.Format("{0}:{1}:{2}:{3}", AllNotifications.UnmonitoredNodeNotification.EventResourceId, logSourceType, ipAddress, engineName);
            var success = RecordEvent(
                AllNotifications.UnmonitoredNodeNotification.EventType,
                AllNotifications.UnmonitoredNodeNotification.EventResourceId,
                (template, engineName) => string.Format(template, logSourceTypeName, ipAddress, engineName, AllNotifications.UnmonitoredNodeNotification.EventMoreInfoUrl),
                cacheId);
            if (success)
            {
                GenerateNotification(AllNotifications.UnmonitoredNodeNotification, ipAddress);
            }
        }

        /// <summary>
        /// Keyed by node id rather than address, so a node seen under different addresses or names
        /// is still reported once.
        /// </summary>
        public void RecordUnmonitoredLogNodeEvent(string logSourceType, string ipOrName, int nodeId)
        {
            string logSourceTypeName = this.GetLogSourceTypeName(logSourceType);
            var cacheId = string.Format("{0}:{1}:{2}:{3}", AllNotifications.UnmonitoredLogNodeNotification.EventResourceId, logSourceType, nodeId, engineName);
            var success = RecordEvent(
                AllNotifications.UnmonitoredLogNodeNotification.EventType,
                AllNotifications.UnmonitoredLogNodeNotification.EventResourceId,
                (template, engineName) => string.Format(template, logSourceTypeName,
                    ipOrName, nodeId, AllNotifications.UnmonitoredLogNodeNotification.EventMoreInfoUrl), cacheId);
            if (success)
            {
                GenerateNotification(AllNotifications.UnmonitoredLogNodeNotification, ipOrName);
            }
        }

        /// <summary>
        /// Subject and error text are part of the key, so a different error from the same remote
        /// address is reported separately.
        /// </summary>
        public void RecordSecureSyslogServiceError(string subject, string errors, string remoteIp)
        {
            var cacheId = string.Format("{0}:{1}:{2}:{3}:{4}", AllNotifications.SecureSyslogServiceError.EventResourceId, engineName, remoteIp, subject, errors);
            var success = RecordEvent(
                AllNotifications.SecureSyslogServiceError.EventType,
                AllNotifications.SecureSyslogServiceError.EventResourceId,
                (template, engineName) => string.Format(template, engineName, remoteIp, subject, errors, AllNotifications.SecureSyslogServiceError.EventMoreInfoUrl),
                cacheId);
            if (success)
            {
                GenerateNotification(AllNotifications.SecureSyslogServiceError, remoteIp);
            }
        }

        /// <summary>
        /// Keyed like RecordUnmonitoredNodeEvent, with the duplicate-mapping resource id, so the
        /// two events never suppress each other.
        /// </summary>
        public void RecordDuplicateMappingEvent(string logSourceType, string ipAddress)
        {
            string logSourceTypeName = this.GetLogSourceTypeName(logSourceType);
            var cacheId = string.Format("{0}:{1}:{2}:{3}", AllNotifications.DuplicateMappingNotification.EventResourceId, logSourceType, ipAddress, engineName);
            var success = RecordEvent(
                AllNotifications.DuplicateMappingNotification.EventType,
                AllNotifications.DuplicateMappingNotification.EventResourceId,
                (template, engineName) => string.Format(template, logSourceTypeName, ipAddress, engineName, AllNotifications.DuplicateMappingNotification.EventMoreInfoUrl),
                cacheId);
            if (success)
            {
                GenerateNotification(AllNotifications.DuplicateMappingNotification, ipAddress);
            }

        }

        /// <summary>
        /// Keyed only by rule id, so a timed-out rule is reported once across all nodes and engines
        /// until the cache clears. It writes a node event but raises no notification, and its
        /// more-info argument is always empty.
        /// </summary>
        public void RecordRegexTimedOutEvent(string ruleName, string nodeCaption, TimeSpan timeout, Guid ruleId, int nodeId, string ruleBuilderUriParameters)
        {
            var moreInfoUrl = string.Empty;
            var cacheId = string.Format("{0}:{1}", "EventType_OrionLogRegexTimedOut", ruleId);

            RecordEvent(EventTypes.OrionLogRegexTimedOut,
                "EventType_OrionLogRegexTimedOut",
                (template, engineName) =>
                    string.Format(template, ruleName, timeout.TotalSeconds, ruleBuilderUriParameters, moreInfoUrl), cacheId, nodeId);
        }

        public void RecordRuleInitializationFailedEvent()
        {
            this.RecordRuleRelatedEvent("EventType_RuleInitializationFailed", EventTypes.OrionLogRuleInitializationFailed);
        }

        public void RecordFieldInitializationFailedEvent()
        {
            this.RecordRuleRelatedEvent("EventType_FieldInitializationFailed", EventTypes.OrionLogFieldInitializationFailed);
        }

        /// <summary>
        /// The key is resource id plus engine id, so each failure kind is reported once per engine.
        /// Both failure kinds raise the same rule-loading notification.
        /// </summary>
        private void RecordRuleRelatedEvent(string resourceId, int eventTypes)
        {
            int engineId = this.locatorServices.GetEngineId();
            var cacheId = string.Format("{0}:{1}", resourceId, engineId);
            var success = RecordEvent(eventTypes,
                resourceId,
                (template, engineName) => string.Format(template, engineName, this.ServiceName), cacheId);
            if (success)
            {
                GenerateNotification(AllNotifications.RuleLoadingFailed, string.Format("Engine: {0}; Service: {1}", engineId, this.ServiceName));
            }
        }

        /// <summary>
        /// The key contains the current UTC date formatted as month/day/year, so this failure is
        /// reported at most once per UTC day. The template is written as is, with no arguments.
        /// </summary>
        public void RecordEnsurePartitionFailedEvent()
        {

            int engineId = this.locatorServices.GetEngineId();
            var resourceId = AllNotifications.EnsurePartitionsFailed.EventResourceId;
            var cacheId = string.Format("{0}:{1:MM/dd/yyyy}", resourceId, DateTime.UtcNow);
            var success = RecordEvent(EventTypes.OrionLogEnsurePartitionsFailed,
                resourceId,
                delegate (string template, string engineName)
                {
                    return template;
                },
                cacheId);
            if (success)
            {
                GenerateNotification(AllNotifications.EnsurePartitionsFailed, string.Format("Engine: {0}; Service: {1}", engineId, this.ServiceName));
            }
        }

        private string ServiceName
        {
            get
            {
                if (string.IsNullOrEmpty(serviceName))
                {
                    serviceName = Process.GetCurrentProcess().ProcessName;
                }

                return serviceName;
            }
        }

        /// <summary>
        /// Returns true only when the event was actually written. Returns false for a key already
        /// seen, or when formatting or writing fails, which is logged, not thrown.
        /// </summary>
        private bool RecordEvent(int eventType, string resourceId, Func<string, string, string> messageDelegate, string cacheId, int? nodeId = null)
        {
            try
            {
                lock (eventCache)
                {
                    // The check, the write and the insert all happen under one lock, so concurrent
                    // callers cannot write the same event twice.
                    if (eventCache.Contains(cacheId))
                    {
                        return false;
                    }

                    string message = string.Empty;

                    // The template is resolved in the primary locale, so event text does not
                    // depend on the calling thread's culture. A missing resource yields an empty
                    // template.
                    using (LocaleThreadState.EnsurePrimaryLocale())
                    {
                        var messageTemplate = Resources.ResourceManager.GetString(resourceId) ?? string.Empty;
                        message = messageDelegate(messageTemplate, engineName);
                    }

                    // With a node id, the event is written against that node; the id is passed
                    // twice along with the "N" argument.
                    if (nodeId.HasValue)
                    {
                        BusinessLayerOrionEvent.WriteEvent(message, eventType, nodeId.Value, nodeId.Value, "N");
                    }
                    else
                    {
                        BusinessLayerOrionEvent.WriteEvent(message, eventType);
                    }

                    // The key is added only after a successful write, so a failed write is retried
                    // on the next call.
                    eventCache.Add(cacheId);
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("RecordEvent failed for eventType {0} and {1}{2}", eventType, cacheId, engineName), ex);
            }

            return false;
        }

        /// <summary>
        /// The parameter only appears in the failure log. The notification message is the type's
        /// details caption, not anything built from the parameter.
        /// </summary>
        internal bool GenerateNotification(OrionLogNotification orionLogNotification, string notificationParameter)
        {
            try
            {
                string message = string.Empty;

                using (LocaleThreadState.EnsurePrimaryLocale())
                {
                    message = Resources.ResourceManager.GetString(orionLogNotification.NotificationResourceId) ?? string.Empty;
                }

                this.InsertNotification(
                    message,
                    orionLogNotification.EventType,
                    orionLogNotification.NotificationType);

                return true;
            }
            catch (Exception ex)
            {
                Log.Error("Generate " + orionLogNotification.Name + " failed for " + notificationParameter, ex);
            }

            return false;
        }

        /// <summary>
        /// At most one notification exists per type. If one exists and is acknowledged, it is reset
        /// to unacknowledged; if it is still open, nothing changes. A new item gets a fresh id and
        /// a link to events of eventId.
        /// </summary>
        private void InsertNotification(string message, int eventId, Guid notificationId)
        {
            try
            {
                using (var coreBl = coreBlCreator.Create(ex => { }))
                {
                    var existing = coreBl.GetNotificationItemsByType(notificationId, false).FirstOrDefault();

                    if (existing != null)
                    {
                        if (existing.IsAcknowledged)
                        {
                            existing.SetNotAcknowledged();
                            coreBl.UpdateNotificationItem(existing);
                        }
                        return;
                    }

                    var item = new NotificationItem(
                        Guid.NewGuid(),
                        title: message,
                        description: message,
                        createdAt: DateTime.UtcNow,
                        ignored: false,
                        typeId: notificationId,
                        url: string.Format(NotificationToEventsUrl, eventId),
                        acknowledgedAt: null,
                        acknowledgedBy: null);
                    coreBl.InsertNotificationItem(item);
                }
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so GenerateNotification's handler catches the failure and
                // returns false.
                Log.ErrorFormat("Failed to update notification item {0} '{1}'\r\n{2}", eventId, message, ex);
                throw;
            }
        }

        /// <summary>
        /// Falls back to the raw value when no resource exists. For "X", it looks up
        /// "LogSourceTypeName_X" and returns "X" if that is missing.
        /// </summary>
        private string GetLogSourceTypeName(string logSourceType)
        {
            return Resources.ResourceManager.GetString("LogSourceTypeName_" + logSourceType) ?? logSourceType;
        }
        #endregion
    }
}
