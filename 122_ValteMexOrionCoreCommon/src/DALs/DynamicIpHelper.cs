/*
 * Reads the invalid dynamic IP setting on first access and caches it for later calls. A value that
 * does not parse as an IP address becomes an empty string.
 */
using System.Net;

namespace ValteMex.Orion.Core.Common.DALs
{
	public static class DynamicIpHelper
	{
		private static string invalidDynamicIP;
		public static string InvalidDynamicIP
		{
			get
			{
				if (invalidDynamicIP == null)
				{
					invalidDynamicIP = SettingsDAL.GetCurrentString("SWNetPerfMon-Settings-Invalid Dynamic IP", "");
					IPAddress ip;
					if (invalidDynamicIP != string.Empty && !IPAddress.TryParse(invalidDynamicIP, out ip))
					{
						invalidDynamicIP = string.Empty;
					}
				}
				return invalidDynamicIP;
			}
		}
	}
}
