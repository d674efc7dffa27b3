using System.Runtime.Serialization;


// ReSharper disable InconsistentNaming

namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// Values are explicit and not contiguous. 2 and 5 are unused, and Beta (6) is declared after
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

        // types the files read, numbered past the first commit's types: 164 ranks licences by this order
        [EnumMember]
        Subscription    = 25,

        [EnumMember]
        Transient       = 26,

        // types the licensor programs (093, 164) read; no licence in this tree carries them
        [EnumMember]
        ExpiredTrial    = 9,

        [EnumMember]
        Entitlement     = 10,

        [EnumMember]
        Conditional     = 11,

        // types 039's licence store reads; nothing in this tree stands for them and no licence here carries them
        [EnumMember]
        CommercialTrial = 12,

        [EnumMember]
        Perpetual       = 13,

        [EnumMember]
        SubscriptionOverage = 14,

        [EnumMember]
        Normal          = 15,

        [EnumMember]
        StrongIdentity  = 16,

        [EnumMember]
        HCO             = 17,

        [EnumMember]
        PseudoCounted   = 18,

        [EnumMember]
        CounterMovingAverage = 19,

        [EnumMember]
        Static          = 20,

        [EnumMember]
        UsageAdministrative = 21,

        [EnumMember]
        Consumable      = 22,

        [EnumMember]
        UsagePerCore    = 23,

        [EnumMember]
        UsagePerResource = 24,

        // as in 124's copy of this enum: no licence carries this type
        Unknown         = 0xFF,

        // names other files use for the members above (164 filters on Trial where 093 and 163 filter on Evaluation)
        Eval            = Evaluation,
        Trial           = Evaluation,
        Custom          = Subscription
    }
}
