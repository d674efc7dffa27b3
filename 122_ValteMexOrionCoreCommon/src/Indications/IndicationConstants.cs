/*
 * Names the indication properties for account, id, time, sequence number, origin and instance
 * type, plus the account value used for system actions.
 */
namespace ValteMex.Orion.Core.Common.Indications
{
    public class IndicationConstants
    {
        public static readonly string AccountId = "AccountId";
        public static readonly string IndicationId = "IndicationId";
        public static readonly string IndicationTime = "IndicationTime";
        public static readonly string SequenceNumber = "SequenceNumber";
        /// <summary>
        /// This is a value, not a key: AuditDataContainer's public constructor stores it as the
        /// account.
        /// </summary>
        public static readonly string SystemAccountId = "SYSTEM";
        public static readonly string Origin = "Origin";
        public static readonly string InstanceType = "InstanceType";
    }
}
