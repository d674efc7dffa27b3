/*
 * Serializable data contract that reports the outcome of importing a single alert, including any
 * migration message and whether the supplied password failed to decrypt sensitive data.
 */
namespace ValteMex.Orion.Core.Common.Alerting
{
    using System.Runtime.Serialization;

    [DataContract(Name = "AlertImportResult", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class AlertImportResult
    {
        [DataMember]
        public int? AlertId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string MigrationMessage { get; set; }

        [DataMember]
        public bool IncorrectPasswordForDecryptSensitiveData { get; set; }
    }
}
