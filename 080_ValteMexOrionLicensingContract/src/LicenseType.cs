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
        // the Gen4 types that 039 converts to and from the contract and that the members above lack
        [EnumMember]
        Subscription = 8,
        [EnumMember]
        Static = 9,
        [EnumMember]
        UsageAdministrative = 10,
        [EnumMember]
        Consumable = 11,
        [EnumMember]
        UsagePerCore = 12,
        [EnumMember]
        UsagePerResource = 13,
        // read by 039's store initialization as the type of the "Expired license removed" filter; nothing stands for it
        [EnumMember]
        Installed = 14,
    }
}
