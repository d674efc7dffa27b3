/*
 * Wraps Win32 calls for two jobs: reading the last-write time of an HKEY_LOCAL_MACHINE registry
 * key, and asking whether the current process token is UAC-elevated and of which elevation type.
 * Each method opens native handles, reads the result into unmanaged or local memory, then frees
 * and closes what it opened. The token methods throw ApplicationException at any failed step,
 * while the registry method returns null. The native declarations and constants come from
 * WinNative.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ValteMex.Licensing.Gen4.Utils
{
    internal static class WinWrapper
    {
        private const uint TOKEN_QUERY = 0x0008;
        private const uint REG_CLASS_NAME_LENGTH = 255;

        /// <summary>
        /// RegistryKey.ToString gives the full path, such as HKEY_LOCAL_MACHINE\SOFTWARE\X, and
        /// everything after the first backslash is kept, giving SOFTWARE\X. A name with no
        /// backslash is kept whole, because IndexOf returns -1 and Substring(0) is used.
        /// </summary>
        static private string GetKeyName(RegistryKey regKey)
        {
            string name = regKey.ToString();
            return name.Substring(name.IndexOf('\\') + 1);
        }

        /// <summary>
        /// The key is reopened by its path under HKEY_LOCAL_MACHINE, whatever hive the passed key
        /// came from. Null means either the open or the query failed.
        /// </summary>
        static public DateTime? GetRegistryHklmLastWriteTimeUtc(RegistryKey key)
        {
            DateTime? lastWriteTime = null;

            string keyToMeasure = GetKeyName(key);

            nuint hkKey;
            if (WinNative.RegOpenKeyEx(WinNative.HKEY_LOCAL_MACHINE, keyToMeasure, 0, WinNative.KEY_QUERY_VALUE, out hkKey) == 0)
            {
                uint classLength = REG_CLASS_NAME_LENGTH;
                StringBuilder className;
                uint numberOfSubKeys, maxSubKeyLen, maxClassLen, numberOfValues, maxValueNameLen, maxValueLen, securityDescriptor;
                System.Runtime.InteropServices.ComTypes.FILETIME lastWriteFileTime;
                if (WinNative.RegQueryInfoKey(hkKey, out className, ref classLength,
                    IntPtr.Zero, out numberOfSubKeys, out maxSubKeyLen, out maxClassLen,
                    out numberOfValues, out maxValueNameLen, out maxValueLen, out securityDescriptor, out lastWriteFileTime) == 0)
                {
                    // FILETIME splits a 64-bit count of 100-ns intervals since 1601 into two
                    // 32-bit halves. The low half is cast to uint so that a set top bit is not
                    // sign-extended and subtracted from the high half.
                    long ticks = ((long)lastWriteFileTime.dwHighDateTime << 32) + (uint)lastWriteFileTime.dwLowDateTime;
                    lastWriteTime = DateTime.FromFileTimeUtc(ticks);
                }

                // The handle is closed whether or not the query succeeded. It exists only inside
                // this branch.
                WinNative.RegCloseKey(hkKey);
            }

            return lastWriteTime;
        }

        /// <summary>
        /// Returns true when the current process token reports TokenIsElevated as nonzero.
        /// </summary>
        public static bool IsUacElevated()
        {
            IntPtr tokenHandle = IntPtr.Zero;

            IntPtr processHandle = WinNative.GetCurrentProcess();
            if (processHandle == IntPtr.Zero)
            {
                throw new ApplicationException("Error getting current process handle");
            }

            if (!WinNative.OpenProcessToken(processHandle, TOKEN_QUERY, out tokenHandle))
            {
                throw new ApplicationException("Error opening process token");
            }

            try
            {
                WinNative.TOKEN_ELEVATION tokenElevation;
                tokenElevation.TokenIsElevated = 0;

                uint dwReturnLength = 0;
                // The buffer is sized to TOKEN_ELEVATION, and the query must fill exactly that
                // many bytes.
                uint tokenElevationSize = (uint)Marshal.SizeOf(tokenElevation);
                IntPtr tokenElevationPtr = Marshal.AllocHGlobal((int)tokenElevationSize);

                try
                {
                    Marshal.StructureToPtr(tokenElevation, tokenElevationPtr, true);
                    // A false return and a returned length other than the struct size are both
                    // treated as failure.
                    if (!WinNative.GetTokenInformation(tokenHandle, WinNative.TOKEN_INFORMATION_CLASS.TokenElevation, tokenElevationPtr, tokenElevationSize, out dwReturnLength) ||
                        tokenElevationSize != dwReturnLength)
                    {
                        throw new ApplicationException("Error getting token information");
                    }

                    // The result is copied out of unmanaged memory before the finally block frees
                    // the buffer.
                    tokenElevation = (WinNative.TOKEN_ELEVATION)Marshal.PtrToStructure(tokenElevationPtr, typeof(WinNative.TOKEN_ELEVATION));
                }
                finally
                {
                    Marshal.FreeHGlobal(tokenElevationPtr);
                }

                return tokenElevation.TokenIsElevated != 0;
            }
            finally
            {
                // The handles are closed on every path, including when one of the exceptions above
                // is thrown.
                WinNative.CloseHandle(tokenHandle);
                WinNative.CloseHandle(processHandle);
            }
        }

        /// <summary>
        /// Follows the same open, query, free and close sequence as IsUacElevated, but reads the
        /// elevation-type enum instead of a flag.
        /// </summary>
        public static WinNative.TOKEN_ELEVATION_TYPE GetUacElevationType()
        {
            IntPtr tokenHandle = IntPtr.Zero;

            IntPtr processHandle = WinNative.GetCurrentProcess();
            if (processHandle == IntPtr.Zero)
            {
                throw new ApplicationException("Error getting current process handle");
            }

            if (!WinNative.OpenProcessToken(processHandle, TOKEN_QUERY, out tokenHandle))
            {
                throw new ApplicationException("Unable to open process token");
            }

            try
            {
                WinNative.TOKEN_ELEVATION_TYPE tokenElevationType = WinNative.TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault;

                uint dwReturnLength = 0;
                // The buffer is the size of an int, matching the 4-byte enum value that ReadInt32
                // reads back.
                uint tokenInformationLength = (uint)Marshal.SizeOf((int)tokenElevationType);
                IntPtr tokenElevationPtr = Marshal.AllocHGlobal((int)tokenInformationLength);

                try
                {
                    if (!WinNative.GetTokenInformation(tokenHandle, WinNative.TOKEN_INFORMATION_CLASS.TokenElevationType, tokenElevationPtr, tokenInformationLength, out dwReturnLength) ||
                        tokenInformationLength != dwReturnLength)
                    {
                        throw new ApplicationException("Error getting token information");
                    }

                    tokenElevationType = (WinNative.TOKEN_ELEVATION_TYPE)Marshal.ReadInt32(tokenElevationPtr);
                }
                finally
                {
                    Marshal.FreeHGlobal(tokenElevationPtr);
                }

                return tokenElevationType;
            }
            finally
            {
                WinNative.CloseHandle(tokenHandle);
                WinNative.CloseHandle(processHandle);
            }
        }
    }
}
