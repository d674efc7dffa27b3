/*
 * Deletes every uninstall registry entry whose DisplayName and Publisher values match fixed
 * strings, ignoring case, under the 32-bit view of the local machine's Uninstall key, and returns
 * quietly if that key cannot be opened.
 */
using System;
using Microsoft.Win32;

namespace ValteMex.Orion.Installer
{
	public class UninstallStringDecorator
	{
		public static void Decorate()
		{
			using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
			using (RegistryKey uninstallKey = baseKey.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall", true))
			{
				if (null == uninstallKey)
				{
					return;
				}

				foreach (var stubName in uninstallKey.GetSubKeyNames())
				{
					RegistryKey uninstallSubKey = uninstallKey.OpenSubKey(stubName, true);
					try
					{
						if (null == uninstallSubKey)
						{
							continue;
						}

						// validate "ValteMex Orion" registration
						var displayName = Convert.ToString(uninstallSubKey.GetValue("DisplayName"));
						if (!displayName.Equals("ValteMex Orion", StringComparison.OrdinalIgnoreCase))
						{
							continue;
						}

						var publisher = Convert.ToString(uninstallSubKey.GetValue("Publisher"));
						if (!publisher.Equals("ValteMex, Inc.", StringComparison.OrdinalIgnoreCase))
						{
							continue;
						}
						// GetSubKeyNames returned an array up front, so deleting the matched
						// subkey tree does not disturb the loop.
						uninstallKey.DeleteSubKeyTree(stubName);
					}
					finally
					{
						if (null != uninstallSubKey)
						{
							uninstallSubKey.Dispose();
						}
					}
				}
			}
		}
	}
}
