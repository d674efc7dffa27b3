using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Alerting
{
    /// <summary>
    /// How a condition joins the one before it in an alert's condition chain.
    /// </summary>
    [DataContract]
    public enum ConditionConjunctionOperator
    {
        [EnumMember] And = 0,
        [EnumMember] Or = 1,
        [EnumMember] AndThen = 2
    }

    /// <summary>
    /// What resets a triggered alert: nothing, a timeout, or the opposite condition chain.
    /// </summary>
    [DataContract]
    public enum ConditionChainType
    {
        [EnumMember] None = 0,
        [EnumMember] Timeout = 1,
        [EnumMember] OppositeChain = 2
    }

    /// <summary>
    /// Outcome of migrating an alert, and severity of each migration message.
    /// </summary>
    [DataContract]
    public enum AlertMigrationCode
    {
        [EnumMember] Success = 0,
        [EnumMember] Warning = 1,
        [EnumMember] Error = 2
    }

    /// <summary>
    /// Severity of an alert, numbered as the active alerts store it (Critical is 2, Serious 3).
    /// </summary>
    [DataContract]
    public enum AlertSeverity
    {
        [EnumMember] Informational = 0,
        [EnumMember] Warning = 1,
        [EnumMember] Critical = 2,
        [EnumMember] Serious = 3,
        [EnumMember] Notice = 4
    }
}
