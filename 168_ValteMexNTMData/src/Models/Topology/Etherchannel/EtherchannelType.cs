/*
 * Enumerates Etherchannel kinds, Manual 0, Lacp 1 and Pagp 2, each with a Description display
 * text.
 */
namespace ValteMex.NTM.Data.Models.Topology.Etherchannel
{
    using System.ComponentModel;
    public enum EtherchannelType
    {
        [Description("Manual")]
        Manual = 0,
        [Description("LACP")]
        Lacp,
        [Description("PAgP")]
        Pagp
    };
}
