using System;

namespace ValteMex.Orion.Common
{
	internal static class EnvironmentInfoHelper
	{
		/// <summary>
		/// A local account has the machine name as its domain.
		/// </summary>
		public static bool IsCurrentUserDomainAccount()
		{
			return !string.Equals(Environment.UserDomainName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
		}
	}
}
