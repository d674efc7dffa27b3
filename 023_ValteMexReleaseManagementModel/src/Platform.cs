using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.ReleaseManagement.Model
{
    /// <summary>Platform</summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Platform
    {
        /// <summary>Doesn't depends on windows platform</summary>
        [EnumMember(Value = "Any")]
        Any = default(int),

        /// <summary>x86 (32 bit)</summary>
        [EnumMember(Value = "x86")]
        x86,

        /// <summary>x64 (64 bit)</summary>
        [EnumMember(Value = "x64")]
        x64,
    }
}
