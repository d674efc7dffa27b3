using System;
using System.Runtime.InteropServices;

namespace ValteMex.Orion.Common
{
	/// <summary>
	/// Reads the operating system version through kernel32 GetVersionEx; where that is not
	/// available the version Environment.OSVersion reports is used.
	/// </summary>
	public static class OSVersionHelper
	{
		private const byte VER_NT_WORKSTATION = 1;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct OSVERSIONINFOEX
		{
			public int dwOSVersionInfoSize;
			public int dwMajorVersion;
			public int dwMinorVersion;
			public int dwBuildNumber;
			public int dwPlatformId;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string szCSDVersion;
			public short wServicePackMajor;
			public short wServicePackMinor;
			public short wSuiteMask;
			public byte wProductType;
			public byte wReserved;
		}

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		private static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);

		public static bool TryGetVersionInfoExtended(out OSVERSIONINFOEX osVersionInfo)
		{
			osVersionInfo = new OSVERSIONINFOEX { dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX)) };
			try
			{
				return GetVersionEx(ref osVersionInfo);
			}
			catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
			{
				return false;
			}
		}

		public static bool IsWindowsVistaOrAbove(Version version)
		{
			return version.Major >= 6;
		}

		public static string GetOSName()
		{
			OSVERSIONINFOEX info;
			if (Environment.OSVersion.Platform != PlatformID.Win32NT || !TryGetVersionInfoExtended(out info))
				return Environment.OSVersion.VersionString;
			bool workstation = info.wProductType == VER_NT_WORKSTATION;
			string name;
			switch (info.dwMajorVersion * 10 + info.dwMinorVersion)
			{
				case 50: name = "Windows 2000"; break;
				case 51: name = "Windows XP"; break;
				case 52: name = workstation ? "Windows XP" : "Windows Server 2003"; break;
				case 60: name = workstation ? "Windows Vista" : "Windows Server 2008"; break;
				case 61: name = workstation ? "Windows 7" : "Windows Server 2008 R2"; break;
				case 62: name = workstation ? "Windows 8" : "Windows Server 2012"; break;
				case 63: name = workstation ? "Windows 8.1" : "Windows Server 2012 R2"; break;
				case 100: name = workstation ? "Windows 10" : "Windows Server 2016"; break;
				default: name = "Windows " + info.dwMajorVersion + "." + info.dwMinorVersion; break;
			}
			return string.IsNullOrEmpty(info.szCSDVersion) ? name : name + " " + info.szCSDVersion;
		}
	}
}
