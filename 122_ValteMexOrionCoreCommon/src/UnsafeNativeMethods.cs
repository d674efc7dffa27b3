/*
 * Declares Win32 P/Invoke entry points. StrCmpLogicalW is exposed publicly, while
 * GetComputerNameExW is private and used only by GetFQDNComputerName. That method is marked
 * obsolete with the error flag set, so any reference to it fails to compile.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Security;

namespace ValteMex.Orion.Core.Common
{
	public static class UnsafeNativeMethods
	{
		[DllImport("shlwapi.dll", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern Int32 StrCmpLogicalW(String strA, String strB);

		[DllImport("kernel32.dll", EntryPoint = "GetComputerNameExW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern Int32 GetComputerNameEx(Int32 nameType, StringBuilder nameBuffer, ref UInt32 nameBufferSize);

		[Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
		public static string GetFQDNComputerName()
		{
			// The first call passes a null buffer of size zero, so the required length is written
			// into bufferLen.
			UInt32 bufferLen = 0;
			GetComputerNameEx(3, null, ref bufferLen);

			// 234, ERROR_MORE_DATA
			if (Marshal.GetLastWin32Error() != 234)
			{
				return null;
			}

			// Keeps the cast to Int32 for the StringBuilder capacity in range.
			if (bufferLen > Int32.MaxValue)
			{
				return null;
			}
			var sb = new StringBuilder((Int32)bufferLen);

			// A zero return from the second call means failure, reported as null.
			if (GetComputerNameEx(3, sb, ref bufferLen) == 0)
			{
				return null;
			}

			return sb.ToString();
		}
	}
}
