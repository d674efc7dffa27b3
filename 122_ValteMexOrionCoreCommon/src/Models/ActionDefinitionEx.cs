/*
 * Extends ActionDefinition with a primary and a backup SmtpServer, both marked DataMember so they
 * are serialized along with the rest of the data contract.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Actions;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [DataContract(Name = "ActionDefinitionEx", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class ActionDefinitionEx : ActionDefinition
    {
        [DataMember]
        public SmtpServer SmtpServer { get; set; }

        [DataMember]
        public SmtpServer BackUpSmtpServer { get; set; }
    }
}
