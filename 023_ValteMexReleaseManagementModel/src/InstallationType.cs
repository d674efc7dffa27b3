using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.ReleaseManagement.Model
{
    /// <summary>Package installation type values</summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    [Obsolete("Can we replace it with ValteMex.Orion.Core.Common.PackageType ?")]
    public enum InstallationType
    {
        /// <summary>
        /// With no EnumMember attributes, member names are used as the JSON strings. Full is the
        /// zero value.
        /// </summary>
        Full = default(int),

        /// <summary>Additional polling engine (for distributed monitoring)</summary>
        Poller,

        /// <summary>Free tools</summary>
        Free,

        WebOnly,

        /// <summary>Orion NPM basic license</summary>
        Basic,
    }
}
