/*
 * Holds one IIS IP security entry read from a configuration element and tests client addresses
 * against it. TryParse builds an instance from the ipAddress, allowed and subnetMask attributes,
 * and MatchIp compares an address with the stored one under the mask.
 */
using System;
using System.Net;
using Microsoft.Web.Administration;
using ValteMex.Logging;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Web
{
	class IpRestriction
	{
		static readonly Log Log = new Log();

		public IPAddress IpAddress = IPAddress.Any;
		public IPAddress SubnetMask = new IPAddress(uint.MaxValue);
		public bool IsAllowed;

		/// <summary>
		/// Any parse error is logged and returns false with result null. subnetMask is read as a
		/// dotted mask when it contains a dot and otherwise as a prefix length.
		/// </summary>
		public static bool TryParse(ConfigurationElement element, out IpRestriction result)
		{
			result = null;
			try
			{
				var ipRestriction = new IpRestriction()
				{
					IpAddress = IPAddress.Parse(element.GetAttributeValue("ipAddress").ToString()),
					IsAllowed = bool.Parse(element.GetAttributeValue("allowed").ToString())
				};
				var subnetMaskValue = element.GetAttributeValue("subnetMask").ToString();
				ipRestriction.SubnetMask = subnetMaskValue.Contains(".")
					? IPAddress.Parse(subnetMaskValue)
					: SubnetMaskFromNetBits(byte.Parse(subnetMaskValue));
				result = ipRestriction;
				return true;
			}
			catch (Exception e)
			{
				Log.Error("An error occured while pasing IP restriction element.", e);
			}
			return false;
		}

		private static IPAddress SubnetMaskFromNetBits(byte value)
		{
			if (value > 32)
			{
				throw new ArgumentOutOfRangeException("value", "The value should be less than 32");
			}
			return new IPAddress(uint.MaxValue >> (32 - value));
		}

		public bool MatchIp(IPAddress ipAddress)
		{
			byte[] ipAddressBytes = IpAddress.GetAddressBytes();
			byte[] subnetMaskBytes = SubnetMask.GetAddressBytes();
			byte[] clientAddressBytes = ipAddress.GetAddressBytes();
			// An IPv4 entry never matches an IPv6 client, or the reverse, because their byte
			// lengths differ.
			if (ipAddressBytes.Length != clientAddressBytes.Length)
			{
				return false;
			}
            for (int i = 0; i < ipAddressBytes.Length; i++)
            {
                byte maskByte = i < subnetMaskBytes.Length ? subnetMaskBytes[i] : (byte)0xFF;
                if ((ipAddressBytes[i] & maskByte) != (clientAddressBytes[i] & maskByte))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
