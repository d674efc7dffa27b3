/*
 * Reports the outcome for one old alert definition as a data contract: the old id and name, the
 * new id, a result code, messages and a few flags. NewAlertId is nullable, so a result can carry
 * no new id.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Alerting
{
    [DataContract(Name = "AlertMigrationResult")]
    public class AlertMigrationResult
    {
        [DataMember]
        public String OldAlertDefinitionIdGuid { get; set; }
        [DataMember]
        public String OldAlertName { get; set; }
        [DataMember]
        public int? NewAlertId { get; set; }
        [DataMember]
        public AlertMigrationCode ResultCode { get; set; }
        [DataMember]
        public AlertMigrationMessage[] Messages { get; set; }
        [DataMember]
        public bool  EnabledBeforeMigration { get; set; }
        [DataMember]
        public string MigrationId { get; set; }
        [DataMember]
        public bool Canned { get; set; }
        [DataMember]
        public string ObjectType { get; set; }
    }
}
