/*
 * Reads a router's route table over SNMP to find the subnets it knows, for use as discovery seeds.
 * FindRouterSubnets first checks that the host name or address resolves through DNS, then picks an
 * IPv4 target. It tries the given credentials in list order and stops at the first successful
 * poll. The subnets from that poll are filtered with ValidateSubnet, which drops host, default and
 * loopback routes and malformed entries. Each failed credential, a missing credential list or a
 * failed resolution adds a line to the error text returned through errData; on any failure the
 * method returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ValteMex.Common.Net;
using ValteMex.Logging;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Pollers.Roles.Router;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;


namespace ValteMex.NTM.BusinessLayer.SeedRouter
{
    public class SeedRouterBl
    {
        /// <summary>
        /// The subnets in the router's route table, read with the first of the credentials that the
        /// router answers; errData holds why no credential gave them (empty when one did).
        /// </summary>
        public List<Subnet> FindRouterSubnets(string router, List<SnmpCredentials> credentials, out string errData)
        {
            var errors = new StringBuilder();
            // A failed check has already written its reason into errors, and the method goes
            // straight to returning an empty list.
            if (ValidateHostAddress(router, errors))
            {
                IPAddress address;
                // A literal address, IPv6 included, is used as is. A name uses its first IPv4
                // address, and a name with no IPv4 address makes First throw
                // InvalidOperationException out of this method.
                if (!IPAddress.TryParse(router, out address))
                {
                    address = Dns.GetHostAddresses(router).First(a => a.AddressFamily == AddressFamily.InterNetwork);
                }

                foreach (var credential in credentials)
                {
                    var settings = new SnmpSettings
                    {
                        TargetIP = address,
                        ProtocolVersion = credential is SnmpCredentialsV2 ? SNMPVersion.SNMP2c : SNMPVersion.SNMP3
                    };
                    var result = new NtmIpRouteTablePoller().DoPoll(new SnmpGlobalSettings(), settings, null, credential);
                    if (result.Outcome == ResultState.Success)
                    {
                        errData = string.Empty;
                        // Only the first successful credential counts; errors gathered for earlier
                        // credentials are dropped, because errData is reset to empty.
                        return ((NtmRouterPollerResult)result).Subnets.Where(ValidateSubnet).ToList();
                    }

                    // A null error description is written as empty text.
                    Log.WarnFormat("Route table of {0} not read with credential {1}: {2}", router, credential.Name, result.Error?.Description);
                    errors.AppendFormat("Unable to read the route table of {0} with credential {1}: {2}{3}",
                        router, credential.Name, result.Error?.Description, Environment.NewLine);
                }

                // With an empty list the loop never runs, so this line is the only explanation in
                // errData.
                if (credentials.Count == 0)
                {
                    errors.AppendFormat("No SNMP credentials for {0}.{1}", router, Environment.NewLine);
                }
            }

            errData = errors.ToString();
            return new List<Subnet>();
        }

        #region Helpers

        private static readonly Log Log = new Log();

        private bool ValidateSubnet(Subnet subnet)
        {
            uint tmp;
            return subnet.SubnetMask != "255.255.255.255" && subnet.SubnetMask != "0.0.0.0" &&
                   subnet.SubnetIP != "127.0.0.0" &&
                   HostHelper.IsIpAddress(subnet.SubnetIP) &&
                   HostHelper.IsIpAddress(subnet.SubnetMask) &&
                   Subnet.GetSubnetClass(subnet.SubnetIP, out tmp) != null &&
                   SubnetHelper.ValidateSubnetIPRange(subnet.SubnetIP, subnet.SubnetMask);
        }

        private bool ValidateHostAddress(string hostNameOrAddress, StringBuilder errors)
        {
            try
            {
                // The resolved addresses are discarded here; the call only checks that resolution
                // succeeds, and FindRouterSubnets resolves the name again.
                Dns.GetHostAddresses(hostNameOrAddress);
                Log.Debug("Input hostname/address successfully validated.");
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                errors.AppendFormat("Unable to resolve: {0}. Hostname must be less than 127 characters.{1}",
                    hostNameOrAddress, Environment.NewLine);
                Log.WarnFormat("Unable to resolve: {0}. Hostname must be less than 127 characters.{1}",
                    hostNameOrAddress, Environment.NewLine);
            }
            catch (ArgumentException)
            {
                errors.AppendFormat("Invalid IP address: {0}.{1}", hostNameOrAddress, Environment.NewLine);
                Log.WarnFormat("Invalid IP address: {0}.{1}", hostNameOrAddress, Environment.NewLine);
            }
            catch (Exception)
            {
                errors.AppendFormat("Unable to resolve: {0}.{1}", hostNameOrAddress, Environment.NewLine);
                Log.WarnFormat("Unable to resolve: {0}.{1}", hostNameOrAddress, Environment.NewLine);
            }
            return false;
        }
        #endregion
    }
}
