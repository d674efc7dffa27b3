using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.ReleaseManagement.Model
{
    /// <summary>Fragment sources</summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FragmentSource
    {
        /// <summary>Automatically</summary>
        [EnumMember(Value = "Automatic")]
        Automatic = default(int),

        /// <summary>By matrix configuration</summary>
        [EnumMember(Value = "Matrix")]
        Matrix,
    }
}
