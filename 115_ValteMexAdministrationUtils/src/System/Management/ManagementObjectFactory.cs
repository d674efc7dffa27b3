/*
 * Builds a WMI management object for the given object path and hands it back wrapped behind the
 * IManagementObject interface.
 */
using System.Management;

namespace ValteMex.Administration.Utils.System.Management
{
	public class ManagementObjectFactory : IManagementObjectFactory
	{
		public IManagementObject Create(string path)
		{
			return new ManagementObjectWrap(new ManagementObject(path));
		}
	}
}
