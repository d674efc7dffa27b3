using System;
using ValteMex.Net.SNMP;

namespace ValteMex.Orion.Pollers.Framework.SNMP
{
    /// <summary>
    /// The one SNMP manager (sockets, SNMPv3 sessions) that the pollers of a process share.
    /// </summary>
    public sealed class SnmpManagerAdapter
    {
        private static readonly Lazy<SnmpManagerAdapter> instance = new Lazy<SnmpManagerAdapter>(() => new SnmpManagerAdapter());
        private readonly SNMPManager manager = new SNMPManager();

        private SnmpManagerAdapter()
        {
        }

        public static SnmpManagerAdapter Instance
        {
            get { return instance.Value; }
        }

        public SNMPResponse Query(SNMPRequest request)
        {
            return manager.Query(request);
        }
    }
}
