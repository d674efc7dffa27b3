/*
 * Publishes fixed identifiers for log-management notifications. AllNotifications uses seven of
 * them as descriptor IDs. Each getter parses its literal into a new Guid on every read. Guid is a
 * value type and its parsing ignores letter case, so every read compares equal to every other read
 * and to its own literal.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Common.Notifications
{
    public static class NotificationGuids
    {
        /// <summary>
        /// These two identifiers and the two for active rule notifications are not used by
        /// AllNotifications.
        /// </summary>
        public static Guid SqlExpressLimitWarning => new Guid("63D71281-85F4-4D22-AEAA-C7AF5BB2AC88");
        public static Guid SqlExpressLimitError => new Guid("D4367F44-2E69-422E-B5DC-AFF3F471C923");
        public static Guid UnmonitoredNodeNotification => new Guid("3194a997-a6e9-411e-9957-2eec2453042e");
        public static Guid UnmonitoredLogNodeNotification => new Guid("FDE9C639-7D69-4045-A7BE-080C76C28060");
        public static Guid UnlicensedLogSourceTypeNotification => new Guid("6BFDDD68-84A0-4343-BEB4-C25774F65332");
        public static Guid SecureSyslogServiceError => new Guid("A9834444-F56A-4ACB-B44E-A170020CA7D4");
        public static Guid DuplicateMappingNotification => new Guid("fe506aa8-7ff6-4b70-a473-bcfc0dc2be76");
        public static Guid ActiveNcmRtcnSyslogRuleNotification => new Guid("11C08D41-BCB2-43E8-B9F7-17890BF950C2");
        public static Guid ActiveNcmRtcnTrapRuleNotification => new Guid("E5499878-496E-496C-BDBF-92294A6F8846");
        public static Guid RuleLoadingFailed => new Guid("307D9D1C-1ADE-47AC-BC44-066F1C4CD3F3");
        public static Guid EnsurePartitionsFailed => new Guid("B2FF0CE8-9BCE-49FE-B2B8-2F776BF393AD");
    }
}
