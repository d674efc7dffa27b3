/*
 * Release stages of a product or package version, serialized as JSON strings equal to the member
 * names, with Build as the default 0.
 */
using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.ReleaseManagement.Model
{
    /// <summary>Release stage of product or package version</summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ProductStage
    {
        [EnumMember(Value = "Build")]
        Build = default(int),

        [EnumMember(Value = "Alpha")]
        Alpha,

        [EnumMember(Value = "Beta")]
        Beta,

        [EnumMember(Value = "Rc")]
        Rc,

        [EnumMember(Value = "Rtm")]
        Rtm,

        [EnumMember(Value = "Hf")]
        Hf,

        /// <summary>
        /// Values follow declaration order, so Rtm is 4 and BetaCandidate 6; inserting a member
        /// anywhere but the end renumbers every member after it wherever numeric values are used.
        /// </summary>
        [EnumMember(Value = "BetaCandidate")]
        BetaCandidate,

        [EnumMember(Value = "Internal")]
        Internal,

        [EnumMember(Value = "Preview")]
        Preview,

        [EnumMember(Value = "Development")]
        Development,

        [EnumMember(Value = "VersionOrHotfixReleaseOnly")]
        VersionOrHotfixReleaseOnly,

        [EnumMember(Value = "SP")]
        SP,

        [EnumMember(Value = "Experimental")]
        Experimental,

        [EnumMember(Value = "Exclusive")]
        Exclusive,
    }
}
