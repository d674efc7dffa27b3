namespace ValteMex.VIM.Common
{
    public enum VirtualizationPlatform
    {
        VMWare = 1,
        HyperV = 2,
        XenServer = 3,
        Kvm = 4
    }
}
