using System;
using System.Globalization;
using System.IO;
using Microsoft.Win32;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Utils
{
    public static class ProductMetaDataHelper
    {
        private static readonly Log _log = new Log();

        /// <summary>
        ///     <para>
        ///         Gets the path to the assembly whose linker timestamp is reflective of the product RTM. In the case of Orion, this is the "Core.Licensing.dll" assembly.
        ///         Others may vary.
        ///     </para>
        /// </summary>
        /// <param name="productName">The product name as registered in the registry by its respective component.</param>
        /// <param name="licenseVersion">Optional major version of Orion to use (null = most recent)</param>
        /// <returns>Returns full path to the assembly whose timestamp is of interest.</returns>
        public static string GetProductBinaryAsset(string productName, int? licenseVersion)
        {
            var root = IntPtr.Size == 8 ? @"SOFTWARE\Wow6432Node\Valtemex\Licensing" : @"SOFTWARE\Valtemex\Licensing";
            try
            {
                using (var prodKey = !licenseVersion.HasValue ? GetProductKey(productName) : (Registry.LocalMachine.OpenSubKey($@"{root}\{productName}\{licenseVersion}\") ?? GetProductKey(productName)))
                {
                    if (prodKey == null)
                    {
                        _log.DebugFormat("Unable to get registry key for product {0} version {1}", productName, licenseVersion);
                        return null;
                    }

                    var activationPath = prodKey.GetValue("ActivationPath");
                    if (activationPath != null)
                    {
                        var binAssetPath = RemoveQuotes(activationPath.ToString());

                        return binAssetPath;
                    }

                    using (var subKey = prodKey.OpenSubKey("ActivationPath"))
                    {
                        if (subKey == null)
                        {
                            return null;
                        }

                        activationPath = subKey.GetValue(string.Empty);

                        var binAssetPath = RemoveQuotes(activationPath?.ToString());

                        return binAssetPath;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Debug(string.Format("Error getting path to resource assembly for product {0} version {1}", productName, licenseVersion), ex);
            }

            return null;
        }

        /// <summary>
        ///     <para>This method seeks to retrieve a timestamp from a .net component by import the PE header and parsing out the embedded linker timestamp.</para>
        /// </summary>
        /// <param name="productName">The (internal) product name.</param>
        /// <param name="licenseVersion">The product version.</param>
        /// <returns>Returns the timestamp associated with a build of a component when it was built and linked (ergo, linker timestamp).. in local time</returns>
        public static DateTime? GetProductRtm(string productName, int licenseVersion)
        {
            DateTime? timestamp = null;
            var assetFull = GetProductBinaryAsset(productName, licenseVersion);
            if (assetFull == null)
            {
                return null;
            }

            timestamp = RetrieveLinkerTimestamp(assetFull);
            if (timestamp != null)
            {
                return timestamp;
            }

            var assetDir = Path.GetDirectoryName(assetFull);
            timestamp = RetrieveLinkerTimestamp(Path.Combine(assetDir, "ValteMex.Licensing.Resources.dll"));
            if (timestamp != null)
            {
                return timestamp;
            }

            timestamp = RetrieveLinkerTimestamp(Path.Combine(assetDir, $"valtemex.{productName}.licensor.exe"));

            return timestamp;
        }

        /// <summary>
        ///     <para>This method attempts to retrieve the executable linker timestamp from a .net executable, located at the specified file path.</para>
        /// </summary>
        /// <param name="filePath">The path to the executable assembly.</param>
        /// <returns>A <see cref="DateTime" /> object in local time which represents the linker timestamp.</returns>
        public static DateTime? RetrieveLinkerTimestamp(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return null;
            }

            try
            {
                const int peHeaderOffset = 60;
                const int linkerTimestampOffset = 8;
                var b = new byte[2048];

                using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    fs.Read(b, 0, 2048);
                }

                var i = BitConverter.ToInt32(b, peHeaderOffset);
                var secondsSince1970 = BitConverter.ToInt32(b, i + linkerTimestampOffset);
                var dt = new DateTime(1970, 1, 1, 0, 0, 0);

                dt = dt.AddSeconds(secondsSince1970);
                dt = dt.AddHours(TimeZoneInfo.Local.GetUtcOffset(dt).Hours);

                return dt;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region nested helper functions

        /// <summary>
        ///     retrieves the most recent version information for a product installed on the system from the registry, returning a registry key.
        /// </summary>
        /// <param name="productName">this is the internal product name from ProductConstants, particularly ProductConstants.ProductName.</param>
        /// <returns></returns>
        private static RegistryKey GetProductKey(string productName)
        {
            var root = IntPtr.Size == 8 ? @"SOFTWARE\Wow6432Node\Valtemex\Licensing" : @"SOFTWARE\Valtemex\Licensing";

            using (var swpKey = Registry.LocalMachine.OpenSubKey($"{root}\\{productName}\\"))
            {
                if (swpKey == null)
                {
                    return null; // could not find the requested product in the registry
                }

                var version = 0; // find the highest version number present under this product key
                foreach (var name in swpKey.GetSubKeyNames())
                {
                    if (int.TryParse(name, out var num) && num > version)
                    {
                        version = num;
                    }
                }

                return version == 0 ? null : swpKey.OpenSubKey(version.ToString(CultureInfo.InvariantCulture)); // return the key for the highest version number.
            }
        }

        /// <summary>
        ///     <para> Removes the first quote from the path and cuts the path off at the next quote. </para>
        /// </summary>
        /// <param name="path">The file system path</param>
        private static string RemoveQuotes(string path)
        {
            if (path == null)
            {
                return null;
            }

            if (path.Contains("\"") == false)
            {
                return path;
            }

            var ndx = path.IndexOf("\"", StringComparison.InvariantCultureIgnoreCase);
            if (ndx == -1)
            {
                return path;
            }

            path = path.Remove(ndx, 1);
            ndx = path.IndexOf("\"", StringComparison.InvariantCultureIgnoreCase);
            if (ndx != -1)
            {
                path = path.Remove(ndx);
            }

            return path;
        }

        #endregion
    }
}
