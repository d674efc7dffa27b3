/*
 * Wraps a few Windows Installer calls from msi.dll to find where an installed product's package
 * was last installed from, which products share an upgrade code, and which product code a package
 * file declares. TryGetMsiPackagePath joins two source-list properties, each read through
 * GetMsiPackageInfo, which sizes its buffer with a length query followed by a second call.
 * EnumInstalledProducts is a lazy iterator that steps through the related-product index until the
 * native call returns non-zero. TryGetMsiProductCode opens the package into a MsiHandle, so the
 * native handle is closed when the using block ends. Native failures are logged and reported as
 * false, null or an ended sequence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;
using ValteMex.Logging;

namespace ValteMex.Administration.Utils.Helpers
{
    internal static class MsiHelper
    {
        /// <summary>
        /// Owns a native installer handle. Because ownsHandle is true, ReleaseHandle runs on
        /// Dispose or finalization, and it reports success only when MsiCloseHandle returns 0. As a
        /// SafeHandleMinusOneIsInvalid, it treats a value of -1 as no handle and does not release
        /// it.
        /// </summary>
        private class MsiHandle : SafeHandleMinusOneIsInvalid
        {
            public MsiHandle() : base(ownsHandle: true)
            {
            }

            protected override bool ReleaseHandle()
            {
                return MsiHelper.MsiCloseHandle(hAny: this.handle) == 0U;
            }
        }

        [DllImport("msi.dll", CharSet = CharSet.Unicode, EntryPoint = "MsiOpenPackageW", ExactSpelling = true)]
        private static extern uint MsiOpenPackageW(string packagePath, out MsiHandle product);

        [DllImport("msi.dll", EntryPoint = "MsiCloseHandle", ExactSpelling = true)]
        private static extern uint MsiCloseHandle(IntPtr hAny);

        [DllImport("msi.dll", CharSet = CharSet.Unicode, EntryPoint = "MsiGetProductPropertyW", ExactSpelling = true)]
        private static extern uint MsiGetProductPropertyW(MsiHelper.MsiHandle product, string property, StringBuilder value, ref int length);

        [DllImport("msi.dll", EntryPoint = "MsiSetInternalUI", ExactSpelling = true)]
        private static extern int MsiSetInternalUI(int value, IntPtr hwnd);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern uint MsiEnumRelatedProducts(string upgradeCode, uint reserved, uint index, StringBuilder data);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern uint MsiSourceListGetInfo(
            string productCodeOrPatchCode,
            string userSid,
            int context,
            uint options,
            string property,
            StringBuilder data,
            ref uint dataSize);

        /// <summary>
        /// Shared by all the static methods and used only for info-level failure messages.
        /// </summary>
        private static Log log = new Log();

        private const string MsiDll = "msi.dll";

        private const string msiInstallPathProperty = "LastUsedSource";

        private const string msiInstallPackageProperty = "PackageName";

        /// <summary>
        /// Passed as the user SID together with the machine context below for every source-list
        /// lookup.
        /// </summary>
        private const string msiUserContext = null;

        private const int msiInstallContextMachine = 4;

        private const uint msiProductCodeOption = 0;

        public static bool TryGetMsiPackagePath(string msiProductCode, out string msiPackagePath)
        {
            // Set to null first, so every false return leaves the out value null.
            msiPackagePath = null;

            if (string.IsNullOrWhiteSpace(msiProductCode))
                return false;

            // Both lookups run even if the first one fails. A path is built only when both values
            // are non-empty, so a source folder and a package name of a.msi give that folder
            // combined with a.msi.
            string msiSourceDir = GetMsiPackageInfo(msiProductCode, msiInstallPathProperty);
            string msiSourcePackageName = GetMsiPackageInfo(msiProductCode, msiInstallPackageProperty);
            if(!string.IsNullOrEmpty(msiSourceDir) && !string.IsNullOrEmpty(msiSourcePackageName))
                msiPackagePath = Path.Combine(msiSourceDir, msiSourcePackageName);

            return !string.IsNullOrWhiteSpace(msiPackagePath);
        }

        public static IEnumerable<string> EnumInstalledProducts(string msiUpgradeCode)
        {
            // One buffer with a fixed capacity of 39 is reused for every index. Each yielded
            // string is a copy taken by ToString before the next call overwrites the buffer.
            StringBuilder data = new StringBuilder(39);
            uint index = 0U;
            while (true)
            {
                // Nothing here runs until the caller enumerates. The index starts at 0 and rises
                // by one after each yielded product.
                uint result = MsiHelper.MsiEnumRelatedProducts(upgradeCode: msiUpgradeCode, reserved: 0U, index: index, data: data);
                switch (result)
                {
                    // The switch only decides what gets logged: codes 0 and 259 are silent, and
                    // any other code is logged.
                    case 0U:
                        break;
                    case 259U:
                        break;
                    default:
                        log.InfoFormat("EnumInstalledProducts result with ERROR: ({0}).", result);
                        break;
                }

                // Any non-zero code ends the sequence, whether it was logged or not, so a failure
                // looks the same to the caller as running out of products.
                if ((int)result != 0)
                    yield break;
                
                yield return data.ToString();
                uint num = index + 1U;
                index = num;
            }
        }


        public static bool TryGetMsiProductCode(string msiPackagePath, out string msiProductCode)
        {
            msiProductCode = null;

            // The previous UI level that this call returns is discarded, so the new level stays in
            // effect for the process after this method returns.
            MsiSetInternalUI(2, IntPtr.Zero);

            uint result;
            MsiHandle product;
            // The package must open with result 0 before any property is read.
            if ((result = MsiOpenPackageW(msiPackagePath, out product)) != 0)
            {
                log.InfoFormat("Open msi package result with ERROR: ({0})", result);
                return false;
            }

            using (product)
            {
                // bufferLen goes in as the buffer capacity and is passed by ref, so the native
                // call can update it. Any non-zero result is logged and makes the method return
                // false.
                int bufferLen = 1024;
                var productCode = new StringBuilder(bufferLen);

                if ((result = MsiGetProductPropertyW(product, "ProductCode", productCode, ref bufferLen)) != 0)
                {
                    log.InfoFormat("Get product property 'ProductCode' result with ERROR: ({0}).", result);
                    return false;
                }

                msiProductCode = productCode.ToString();
            }

            return true;
        }

        private static string GetMsiPackageInfo(string msiProductCode, string property)
        {
            var sourceDir = new StringBuilder(260);

            // Starting with size 0 turns the first call into a length query when the value does
            // not fit. On result 234, size holds the needed length without the terminator.
            uint size = 0;

            var result = MsiSourceListGetInfo(productCodeOrPatchCode: msiProductCode, userSid: msiUserContext, context: msiInstallContextMachine, options: msiProductCodeOption, property: property, data: sourceDir, dataSize: ref size);

            if (result == 0) // ERROR_SUCCESS
                return sourceDir.ToString();
            
            if (result == 234)// ERROR_MORE_DATA 
            {
                // For example, a needed length of 20 sets both size and the capacity to 21, which
                // leaves room for the terminating null on the second call.
                sourceDir.Capacity = (int)(size = size + 1U);

                result = MsiSourceListGetInfo(productCodeOrPatchCode: msiProductCode, userSid: msiUserContext, context: msiInstallContextMachine, options: msiProductCodeOption, property: property, data: sourceDir, dataSize: ref size);

                if (result == 0)
                    return sourceDir.ToString();
            }

            // Reached for any other code from the first call or any failure of the second call.
            // Codes 1605 and 1608 get an extra log line before null is returned.
            log.InfoFormat("MsiSourceListGetInfo result with ERROR: ({0}).", result);
            switch (result)
            {
                case 1605U:
                case 1608U:
                    log.Info("Unknown product or property in MsiSourceListGetInfo.");
                    break;
            }

            return null;
        }
    }
}
