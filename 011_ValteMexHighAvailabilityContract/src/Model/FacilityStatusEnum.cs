/*
 * Facility status marked for both data-contract and Serializable serialization, with EnumMember on
 * every value so each name can cross a WCF boundary.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.HighAvailability.Contract.Model
{
    [Serializable]
    [DataContract(Namespace = "http://ValteMex.HighAvailability.Contract.Model.Resource")]
    public enum FacilityStatusEnum
    {
        /// <summary>
        /// Zero is the default, so an unset field reads Unknown.
        /// </summary>
        [EnumMember] Unknown = 0,
        [EnumMember] Up = 1,
        [EnumMember] Critical = 2,
        [EnumMember] Warning = 3,
        [EnumMember] NotRunning = 30,
        [EnumMember] Starting = 101,
        [EnumMember] Stopping = 102,
    }
}
