/*
 * Catalog stage values, serialized as JSON strings equal to the member names. CI is 1 and later
 * members count up from it, so RC is 8 and the default 0 has no named member.
 */
using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.ReleaseManagement.Model
{
    /// <summary>Catalog stage values</summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CatalogStage
    {
        [EnumMember(Value = "CI")]
        CI = 1,

        [EnumMember(Value = "Stable")]
        Stable,

        [EnumMember(Value = "Staging")]
        Staging,

        [EnumMember(Value = "Production")]
        Production,

        [EnumMember(Value = "Embedded")]
        Embedded,

        [EnumMember(Value = "Auto")]
        Auto,

        [EnumMember(Value = "UAT")]
        UAT,

        [EnumMember(Value = "RC")]
        RC,
    }
}
