/*
 * Data-contract enum in which all three members carry EnumMember, so data-contract serialization
 * writes their names; Unknown is 0.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.Administration.Contract.ObjectModel
{
    [DataContract]
    public enum WebsiteAuthenticationModeState
    {
        [EnumMember] Unknown = 0,

        [EnumMember] Enabled = 1,

        [EnumMember] Disabled = 2
    }
}
