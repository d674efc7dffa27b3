/*
 * Data contract that pairs a server's pre-install state with a message.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.AdminService.Session
{
    [Serializable]
    [DataContract]
    public class UpdateStateResponse
    {
        [DataMember]
        public OrionServerPreInstallState PreInstallState { get; set; }

        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// The data contract serializer can still read this type without a parameterless
        /// constructor.
        /// </summary>
        public UpdateStateResponse(OrionServerPreInstallState preInstallState, string message)
        {
            PreInstallState = preInstallState;
            Message = message;
        }
    }
}
