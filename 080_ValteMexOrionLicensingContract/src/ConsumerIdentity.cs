/*
 * Serializable consumer identity holding only an Id; it satisfies the internal IConsumerIdentity
 * interface.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "ConsumerIdentity", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class ConsumerIdentity : IConsumerIdentity
    {
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// String concatenation treats null as empty, so a null Id prints as "[Id: ]".
        /// </summary>
        public override string ToString()
        {
            return "[Id: " + Id + "]";
        }
    }
}
