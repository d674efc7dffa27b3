using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "LicenseType", Namespace = ServiceContract.Namespace)]
    public enum LicenseType
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Evaluation = 1,
        [EnumMember]
        EvalExtension = 2,
        [EnumMember]
        FreeTool = 3,
        [EnumMember]
        Commercial = 4,
        [EnumMember]
        Beta = 5,
        [EnumMember]
        VolumeCommercial = 6,
        [EnumMember]
        MSP = 7,
    }
}
