using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ValteMex.Licensing.Gen4.Utils
{
    /// <summary>
    /// advapi32 / kernel32 calls used by <see cref="WinWrapper"/>.
    /// </summary>
    internal static class WinNative
    {
        public static readonly nuint HKEY_LOCAL_MACHINE = unchecked((nuint)0x80000002);
        public const int KEY_QUERY_VALUE = 0x0001;

        public enum TOKEN_INFORMATION_CLASS
        {
            TokenElevationType = 18,
            TokenElevation = 20,
        }

        public enum TOKEN_ELEVATION_TYPE
        {
            TokenElevationTypeDefault = 1,
            TokenElevationTypeFull,
            TokenElevationTypeLimited,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct TOKEN_ELEVATION
        {
            public int TokenIsElevated;
        }

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegOpenKeyExW")]
        public static extern int RegOpenKeyEx(nuint hKey, string subKey, int ulOptions, int samDesired, out nuint hkResult);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegQueryInfoKeyW")]
        public static extern int RegQueryInfoKey(nuint hkey, out StringBuilder lpClass, ref uint lpcbClass, IntPtr lpReserved,
            out uint lpcSubKeys, out uint lpcbMaxSubKeyLen, out uint lpcbMaxClassLen, out uint lpcValues,
            out uint lpcbMaxValueNameLen, out uint lpcbMaxValueLen, out uint lpcbSecurityDescriptor,
            out System.Runtime.InteropServices.ComTypes.FILETIME lpftLastWriteTime);

        [DllImport("advapi32.dll")]
        public static extern int RegCloseKey(nuint hKey);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetCurrentProcess();

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool GetTokenInformation(IntPtr tokenHandle, TOKEN_INFORMATION_CLASS tokenInformationClass,
            IntPtr tokenInformation, uint tokenInformationLength, out uint returnLength);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr handle);
    }

    /// <summary>
    /// crypt32 calls used by <see cref="SignUtil"/>.
    /// </summary>
    internal static class WinCrypt
    {
        public const string szOID_RSA_signingTime = "1.2.840.113549.1.9.5";
        public const string szOID_RSA_counterSign = "1.2.840.113549.1.9.6";

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CryptQueryObject(int dwObjectType, IntPtr pvObject, int dwExpectedContentTypeFlags,
            int dwExpectedFormatTypeFlags, int dwFlags, out int pdwMsgAndCertEncodingType, out int pdwContentType,
            out int pdwFormatType, ref IntPtr phCertStore, ref IntPtr phMsg, ref IntPtr ppvContext);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CryptMsgGetParam(IntPtr hCryptMsg, int dwParamType, int dwIndex, IntPtr pvData, ref int pcbData);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CryptMsgGetParam(IntPtr hCryptMsg, int dwParamType, int dwIndex, [In, Out] byte[] pvData, ref int pcbData);
    }

    /// <summary>
    /// Managed face of <see cref="MsiNative"/>.
    /// </summary>
    internal static class MsiWrapper
    {
        public static System.Collections.Generic.List<string> EnumProducts()
        {
            var products = new System.Collections.Generic.List<string>();
            var buffer = new StringBuilder(39);
            for (int index = 0; MsiNative.MsiEnumProducts(index, buffer) == (int)MsiError.ERROR_SUCCESS; index++)
            {
                products.Add(buffer.ToString());
            }
            return products;
        }

        public static string MsiGetProductInfo(string product, string property)
        {
            int length = 512;
            var buffer = new StringBuilder(length);
            var error = MsiNative.MsiGetProductInfo(product, property, buffer, ref length);
            if (error == (int)MsiError.ERROR_MORE_DATA)
            {
                buffer = new StringBuilder(++length);
                error = MsiNative.MsiGetProductInfo(product, property, buffer, ref length);
            }
            return error == (int)MsiError.ERROR_SUCCESS ? buffer.ToString() : null;
        }
    }
}
