using System;
using System.Net;
using System.Text;
using ValteMex.Common.Net;
using ValteMex.Logging;
using ValteMex.NTM.Common.Helpers;
using ValteMex.Orion.Core.Models.Discovery;


namespace ValteMex.NTM.BusinessLayer.SeedRouter
{
    public class SeedRouterBl
    {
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
                // Only checks that the name resolves; the addresses are not used.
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
