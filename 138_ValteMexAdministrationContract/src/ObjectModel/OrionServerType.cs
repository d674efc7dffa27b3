/*
 * Server roles with explicit numbers, which Json.NET writes as their EnumMember text through
 * StringEnumConverter. AdditionalPoller is 0, so an unset field reads as AdditionalPoller, and All
 * is 4 rather than 0.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.Administration.Contract.ObjectModel
{
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OrionServerType
    {
        [EnumMember(Value = "AdditionalPoller")] AdditionalPoller = 0,

        [EnumMember(Value = "AdditionalWebsite")] AdditionalWebsite = 1,

        [EnumMember(Value = "FreePoller")] FreePoller = 2,

        [EnumMember(Value = "MainPoller")] MainPoller = 3,

        [EnumMember(Value = "All")] All = 4,

        [EnumMember(Value = "MasterHA")] MasterHA = 5
    }
}
