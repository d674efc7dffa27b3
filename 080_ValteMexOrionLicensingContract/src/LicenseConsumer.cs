/*
 * Serializable consumer of licenses, identified by Id, with a display name, a consumer type and a
 * server type.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "LicenseConsumer", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class LicenseConsumer : IConsumerIdentity
    {
        /// <summary>
        /// Satisfies the internal IConsumerIdentity interface through this settable property.
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// OrionServer or OrionPool type.
        /// </summary>
        [DataMember]
        public ConsumerType ConsumerType { get; set; }

        [DataMember]
        public OrionServerType ServerType { get; set; }
    }
}
