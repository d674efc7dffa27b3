/*
 * Models alert suppression in two forms: AlertSuppressionEntry, a plain time window that answers
 * whether a given moment falls inside it, and EntityAlertSuppressionState, a data contract
 * reporting an entity URI, a suppressed parent URI, a suppression mode and optional start and end
 * times.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Alerts
{
    public class AlertSuppressionEntry
    {
        public DateTime SuppressFrom { get; set; }
        // null = suppress indefinitely
        public DateTime? SuppresUntil { get; set; }
        /// <summary>
        /// Both ends are inclusive: with SuppressFrom 10:00 and SuppresUntil 12:00, 09:59 gives
        /// false, 10:00 and 12:00 give true, and 12:01 gives false. A null end gives true for any
        /// time from 10:00 on. Only ticks are compared, so all three values should share one time
        /// basis.
        /// </summary>
        public bool IsSuppressed(DateTime now)
        {
            if (now < SuppressFrom)
                return false;
            return SuppresUntil == null || now <= SuppresUntil;
        }

        public override string ToString()
        {
            // An open-ended window prints its end as INF.
            return $"({SuppressFrom}, {(SuppresUntil.HasValue ? SuppresUntil.Value.ToString() : "INF")})";
        }
    }

    [Serializable]
    [DataContract(Name = "EntityAlertSuppressionState", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class EntityAlertSuppressionState
    {
        [DataMember]
        public string EntityUri { get; set; }

        [DataMember]
        public string SuppressedParentUri { get; set; }

        [DataMember]
        public EntityAlertSuppressionMode SuppressionMode { get; set; }

        [DataMember]
        public DateTime? SuppressedFrom { get; set; }

        [DataMember]
        public DateTime? SuppressedUntil { get; set; }

        public override string ToString()
        {
            // Missing parent URI and times print as "null".
            return $"EntityUri: {EntityUri}, SuppressionMode: {SuppressionMode}, SuppresssedParentUri: {SuppressedParentUri ?? "null"}, SuppressedFrom: {SuppressedFrom?.ToString() ?? "null"}, SuppressedUntil: {SuppressedUntil?.ToString() ?? "null"}";
        }
    }
}
