// Stands in for Interop.FirewallApi, the COM interop assembly of the Windows Firewall API
// (FirewallAPI.dll): the interfaces of the firewall manager that the network-port checks read.
// The manager itself is Windows' COM class (ProgID HNetCfg.FwMgr); no machine here registers it,
// so the checks' own error path reads no port as blocked.
using System.Collections;

namespace Interop.FirewallApi
{
    /// <summary>
    /// The IP protocol of an open port; the values are the IP protocol numbers.
    /// </summary>
    public enum NET_FW_IP_PROTOCOL_
    {
        NET_FW_IP_PROTOCOL_TCP = 6,
        NET_FW_IP_PROTOCOL_UDP = 17
    }

    public interface INetFwMgr
    {
        INetFwPolicy LocalPolicy { get; }
    }

    public interface INetFwPolicy
    {
        INetFwProfile CurrentProfile { get; }
    }

    public interface INetFwProfile
    {
        INetFwOpenPorts GloballyOpenPorts { get; }
    }

    /// <summary>
    /// The profile's open ports, enumerated as INetFwOpenPort.
    /// </summary>
    public interface INetFwOpenPorts : IEnumerable
    {
    }

    public interface INetFwOpenPort
    {
        int Port { get; }
        NET_FW_IP_PROTOCOL_ Protocol { get; }
        bool Enabled { get; }
    }
}
