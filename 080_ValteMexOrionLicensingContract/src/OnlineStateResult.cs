/*
 * Serializable online state made of a status and a message.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "OnlineStateResult", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class OnlineStateResult
    {
        /// <summary>
        /// Each access to None or Online builds a new instance, so callers can change the returned
        /// object without affecting later uses; None leaves Message null and Status at its default
        /// value.
        /// </summary>
        public static OnlineStateResult None => new OnlineStateResult();

        public static OnlineStateResult Online => new OnlineStateResult
        {
            Message = "Connection to the ValteMex License Server is online.",
            Status = OnlineState.Online
        };

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public OnlineState Status { get; set; }

        public override string ToString()
        {
            return string.Format("[Status: {0}, Message: {1}]", this.Status, this.Message);
        }
    }
}
