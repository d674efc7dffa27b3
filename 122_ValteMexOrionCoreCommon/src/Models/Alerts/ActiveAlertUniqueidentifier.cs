/*
 * Identifies one active alert by its alert object id, alert definition id, net object and object
 * type, sent under a data contract.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Alerts
{
    [DataContract(Name = "ActiveAlertUniqueidentifier", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class ActiveAlertUniqueidentifier
    {
        /// <summary>
        /// The string members start empty only for instances built with new; the data contract
        /// serializer creates objects without running constructors, so deserialized instances keep
        /// null for any missing string.
        /// </summary>
        public ActiveAlertUniqueidentifier()
        {
            this.AlertDefId = string.Empty;
            this.ActiveNetObject = string.Empty;
            ObjectType = string.Empty;
        }

        [DataMember]
        public int AlertObjectID { get; set;}
        [DataMember]
        public string AlertDefId { get; set; }
        [DataMember]
        public string ActiveNetObject { get; set; }
        [DataMember]
        public string ObjectType { get; set; }
    }
}
