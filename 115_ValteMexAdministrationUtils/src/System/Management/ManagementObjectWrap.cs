/*
 * Wraps one WMI ManagementObject so property reads and method calls go through an interface; the
 * wrapper owns the object, and disposing the wrapper disposes the underlying instance.
 */
using System;
using System.Management;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Utils.System.Management
{
	public class ManagementObjectWrap : IManagementObject, IDisposable
	{
		private readonly ManagementObject managementObject;

		public ManagementObjectWrap(ManagementObject managementObject)
		{
			Require.NotNull(managementObject, "managementObject");

			this.managementObject = managementObject;
		}

		public void Dispose()
		{
			managementObject.Dispose();
		}

		public object GetPropertyValue(string propertyName)
		{
			return managementObject.GetPropertyValue(propertyName);
		}

		/// <summary>
		/// The args array is passed as the WMI method's input parameters in order, and the raw
		/// return value comes back as object.
		/// </summary>
		public object InvokeMethod(string methodName, params object[] args)
		{
			return managementObject.InvokeMethod(methodName, args);
		}
	}
}
