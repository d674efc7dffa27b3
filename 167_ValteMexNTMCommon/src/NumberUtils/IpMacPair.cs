namespace ValteMex.NTM.Common.NumberUtils
{
    /// <summary>
    /// An IP address and the hardware address it resolves to.
    /// </summary>
    public class IpMacPair<TIp, TMac>
    {
        public IpMacPair(TIp ip, TMac mac)
        {
            IP = ip;
            MAC = mac;
        }

        public TIp IP { get; private set; }

        public TMac MAC { get; private set; }
    }
}
