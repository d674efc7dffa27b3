/*
 * Kinds of base folder for installed content, serialized as member-name strings;
 * InstallationFolder is 0, so a missing or default value means the installation folder.
 */
using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.ReleaseManagement.Model
{
    /// <summary>Installation location types</summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum InstallationLocation
    {
        [EnumMember(Value = "InstallationFolder")]
        InstallationFolder = default(int),

        [EnumMember(Value = "ProgramData")]
        ProgramData,

        [EnumMember(Value = "CommonProgramFiles")]
        CommonProgramFiles,
    }
}
