/*
 * Converts a SecureString to a plain managed string by copying it into unmanaged memory, reading
 * it back, and then zeroing that memory.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace ValteMex.Administration.Utils.Extensions
{
    public static class SecureStringExtension
    {
        public static string ConvertIntoString(this SecureString securedInput)
        {
            var result = string.Empty;

            // If no password, return empty String.
            if (securedInput == null || securedInput.Length <= 0)
            {
                return result;
            }

            var ptr = IntPtr.Zero;
            try
            {
                // The finally block zeroes and frees the unmanaged buffer whether or not
                // PtrToStringUni succeeds, so that copy does not outlive the call.
                ptr = Marshal.SecureStringToCoTaskMemUnicode(securedInput);
                result = Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                // Opposite function as SecureStringToCoTaskMemUnicode
                Marshal.ZeroFreeCoTaskMemUnicode(ptr);
            }

            return result;
        }
    }
}
