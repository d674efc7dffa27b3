/*
 * Holds registry key paths under HKEY_LOCAL_MACHINE for three settings locations. Each has a
 * Wow6432Node twin, which is the key a 32-bit program sees on 64-bit Windows.
 */
#region Usings

using System;

#endregion

namespace ValteMex.NTM.Common
{
	public static class Registry
	{
		public static readonly String Root = @"HKEY_LOCAL_MACHINE\SOFTWARE\ValteMex\Network Topology Mapper";

		public static readonly String Rootx64 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\ValteMex\Network Topology Mapper";

		public static readonly String ToolsetSettings = @"HKEY_LOCAL_MACHINE\SOFTWARE\ValteMex.Net\SWLauncher";

		public static readonly String ToolsetSettingsx64 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\ValteMex.Net\SWLauncher";

		public static readonly String NetworkAtlas = @"HKEY_LOCAL_MACHINE\SOFTWARE\\ValteMex\NetworkAtlas";

		public static readonly String NetworkAtlasx64 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\ValteMex\NetworkAtlas";
	}
}
