using System.Runtime.Serialization;


// ReSharper disable InconsistentNaming

namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// Values are explicit and not in order: Beta (6) is declared after
    /// VolumeCommercial (7). Keep existing numbers fixed when adding members.
    /// </summary>
    [DataContract(Namespace = "http://www.valtemex.com/2016/licensing")]
    public enum LicenseType : byte
    {
        [EnumMember]
        Evaluation      = 0,

        [EnumMember]
        EvalExtension   = 1,

        [EnumMember]
        FreeTool        = 3,

        [EnumMember]
        Commercial      = 4,

        [EnumMember]
        VolumeCommercial = 7,

        [EnumMember]
        Beta            = 6,

        [EnumMember]
        MSP             = 8,

        [EnumMember]
        Subscription    = 2,

        [EnumMember]
        Transient       = 5,

        // types the licensor programs (093, 164) read; no licence in this tree carries them
        [EnumMember]
        ExpiredTrial    = 9,

        [EnumMember]
        Entitlement     = 10,

        [EnumMember]
        Conditional     = 11,

        // names other files use for the members above (164 filters on Trial where 093 and 163 filter on Evaluation)
        Eval            = Evaluation,
        Trial           = Evaluation,
        Custom          = Subscription
    }
}
