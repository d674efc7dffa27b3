using System.Net.NetworkInformation;
using ValteMex.Orion.Core.Pollers.Node.Results;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.ICMP;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.Orion.Core.Pollers.Node.IPAddresses
{
    /// <summary>
    /// IP addresses of a node from its IP address table (ipAdEntAddr).
    /// </summary>
    public class SNMPIPAddressesPoller : SnmpPollerBase
    {
        public override PollerDescription Description
        {
            get { return new PollerDescription { PollerType = "N.IPAddress.SNMP.Generic", ResultType = typeof(IPAddressesResults).Name }; }
        }

        protected override PollerResultBase CreateResultInstance()
        {
            return new IPAddressesResults();
        }

        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            var result = new IPAddressesResults();
            foreach (var coid in GetSubTree("1.3.6.1.2.1.4.20.1.1"))
            {
                result.NodeIPAddresses.Add(new NodeIPAddress { IPAddress = coid.Value });
            }
            result.Outcome = result.NodeIPAddresses.Count > 0 ? ResultState.Success : ResultState.Fail;
            result.Error = result.NodeIPAddresses.Count > 0 ? new ResultError(0) : new ResultError(4000u, "No IP addresses were collected from device");
            return result;
        }
    }

    /// <summary>
    /// The address of a node that answers ICMP echo: the only address that ICMP can tell.
    /// </summary>
    public class ICMPIPAddressesPoller : PollerBase
    {
        protected IcmpGlobalSettings Globals { get; set; }
        protected IcmpSettings Settings { get; set; }

        public override PollerDescription Description
        {
            get { return new PollerDescription { PollerType = "N.IPAddress.ICMP.Generic", ResultType = typeof(IPAddressesResults).Name }; }
        }

        public override PollerResultBase DoPoll(GlobalSettingsBase globalSettings, SettingsBase nodeSettings,
            PollerSettingsBase pollerSettings, Credential credentials)
        {
            Globals = SettingsHelper.ValidateGlobalSettings<IcmpGlobalSettings>(globalSettings);
            Settings = SettingsHelper.ValidateSettings<IcmpSettings>(nodeSettings);
            return DoPoll();
        }

        protected virtual PollerResultBase DoPoll()
        {
            var result = new IPAddressesResults { Outcome = ResultState.Fail };
            using (var ping = new Ping())
            {
                PingReply reply;
                try
                {
                    reply = ping.Send(Settings.TargetIP, Globals.Timeout);
                }
                catch (PingException ex)
                {
                    result.Error = new ResultError(1u, ex.Message);
                    return result;
                }

                if (reply.Status != IPStatus.Success)
                {
                    result.Error = new ResultError((uint)reply.Status, reply.Status.ToString());
                    return result;
                }
            }
            result.NodeIPAddresses.Add(new NodeIPAddress { IPAddress = Settings.TargetIP.ToString() });
            result.Outcome = ResultState.Success;
            result.Error = new ResultError(0);
            return result;
        }
    }
}

namespace ValteMex.Orion.Core.Pollers.Node.IPAddresses
{
    /// <summary>
    /// IP addresses of a Windows node from its IP-enabled adapters (Win32_NetworkAdapterConfiguration).
    /// </summary>
    public class WmiIPAddressesPoller : Orion.Pollers.Framework.WMI.WmiPollerBase
    {
        public override PollerDescription Description
        {
            get { return new PollerDescription { PollerType = "N.IPAddress.WMI.Generic", ResultType = typeof(IPAddressesResults).Name }; }
        }

        protected override PollerResultBase CreateResultInstance()
        {
            return new IPAddressesResults();
        }

        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            var result = new IPAddressesResults();
            var query = Net.WMI.WmiQueryBuilder.GetSelectQuery("Win32_NetworkAdapterConfiguration", new[] { "IPAddress" });
            Net.WMI.WmiQueryBuilder.AddCondition(query, "IPEnabled = 'TRUE'");
            using (var data = Manager.Query(CreateWmiRequest(query)))
            {
                while (data.Read())
                {
                    foreach (var address in (data["IPAddress"] as string[]) ?? new string[0])
                    {
                        result.NodeIPAddresses.Add(new NodeIPAddress { IPAddress = address });
                    }
                }
            }
            result.Outcome = ResultState.Success;
            result.Error = new ResultError(0);
            return result;
        }
    }

    public static class Helper
    {
        /// <summary>
        /// The addresses of the host that the address names (reverse, then forward lookup); just
        /// the address when it does not resolve.
        /// </summary>
        public static System.Net.IPAddress[] GetAddresses(System.Net.IPAddress address)
        {
            try
            {
                return System.Net.Dns.GetHostEntry(address).AddressList;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return new[] { address };
            }
        }
    }
}
