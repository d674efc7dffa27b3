/*
 * Result of an IP-group management call, holding a result code, any application collisions and a
 * message.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Netflow.Contracts.IPGroups
{
    [Serializable]
    [DataContract(Name = "ManageIPGroupsResult", Namespace = "http://schemas.valtemex.com/2008/NTA")]
    public class ManageIpGroupsResult
    {
        /// <summary>
        /// A new instance is built on every read, so changing one result never affects another; it
        /// carries an empty collision list and an empty message.
        /// </summary>
        [IgnoreDataMember] 
        public static ManageIpGroupsResult SuccessResult => new ManageIpGroupsResult {
            Result = ManageIpGroupsResultCode.Succeed,
            ApplicationCollisions = new ApplicationCollisions(),
            Message = string.Empty
        };

        [DataMember(Order = 1)]
        public ManageIpGroupsResultCode Result { get; set; }
        [DataMember(Order = 2)]
        public ApplicationCollisions ApplicationCollisions { get; set; }
        [DataMember(Order = 3)]
        public string Message { get; set; }
    }
}
