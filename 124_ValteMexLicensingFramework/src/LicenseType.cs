using System.Runtime.Serialization;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// License type
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/2016/licensing")]
    public enum LicenseType : byte
    {
        /// <summary>
        /// Evaluation license
        /// </summary>
        [EnumMember] Evaluation = 0,

        /// <summary>
        /// Evaluation Extension license
        /// </summary>
        [EnumMember] EvalExtension = 1,

        /// <summary>
        /// Free tool license
        /// </summary>
        [EnumMember] FreeTool = 3,

        /// <summary>
        /// Commercial
        /// </summary>
        [EnumMember] Commercial = 4,

        /// <summary>
        /// Volume Commercial
        /// </summary>
        [EnumMember] VolumeCommercial = 7,

        /// <summary>
        /// Beta license
        /// </summary>
        [EnumMember] Beta = 6,

        /// <summary>
        /// MSP license
        /// </summary>
        [EnumMember] MSP = 8,

        // Read by LicenseHelper; no licence carries this type.
        Unknown = 0xFF
    }
}
