/*
 * Keeps the fixed port sharing address that HostConfiguration exposes.
 */
namespace ValteMex.Administration.Common
{
	public static class HostConfigurationSettings
	{
		public static readonly string PortShareAddress = "Administration";
	}
}
