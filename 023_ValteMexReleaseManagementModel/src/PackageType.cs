/*
 * Package kinds, serialized as JSON strings equal to the member names. Unknown is 0, so an unset
 * value reads as Unknown; an unrecognized string is not mapped to it, because the plain
 * StringEnumConverter throws JsonSerializationException instead.
 */
using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.ReleaseManagement.Model
{
    /// <summary>Package types</summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PackageType
    {
        [EnumMember(Value = "Unknown")]
        Unknown = default(int),

        [EnumMember(Value = "Product")]
        Product,

        [EnumMember(Value = "Component")]
        Component,

        [EnumMember(Value = "OrionPackage")]
        OrionPackage,

        [EnumMember(Value = "Bundle")]
        Bundle,

        [EnumMember(Value = "Update")]
        Update,

        [EnumMember(Value = "Addon")]
        Addon,

        [EnumMember(Value = "DifferentialPackage")]
        DifferentialPackage,
    }
}
