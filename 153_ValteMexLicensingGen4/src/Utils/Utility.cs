using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;

namespace ValteMex.Licensing.Gen4.Utils
{
    public static class Utility
    {
        [DllImport("libc")]
        private static extern uint getuid();

        public static bool FreeToolLicenseFileExists(out string freeLicenseFilePath)
        {
            freeLicenseFilePath = null;
            var currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var freeLicensePath = Path.Combine(currentPath, "ft");
            if (!Directory.Exists(freeLicensePath)) return false;

            var licFiles = Directory.GetFiles(freeLicensePath, "*.lic");
            if (licFiles != null && licFiles.Length != 0)
            {
                foreach (var licFile in licFiles)
                {
                    var qualPath = Path.Combine(currentPath, licFile);
                    try
                    {
                        if (Path.GetFileName(licFile) == "freetool.lic")
                        {
                            freeLicenseFilePath = qualPath;
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks is key given as a string has valid format
        /// </summary>
        /// <param name="activationKeyString">activation key as a string</param>
        /// <returns>true if activation key format is valid, false otherwise</returns>
        public static bool IsValidKeyFormat(string activationKeyString)
        {
            if (activationKeyString == null) return false;
            if (activationKeyString.Contains("-")) activationKeyString = activationKeyString.Replace("-", "");
            if (activationKeyString.Length != 32) return false;
            foreach (var c in activationKeyString)
            {
                if (!char.IsLetterOrDigit(c)) return false;
            }
            return true;
        }

        /// <summary>
        /// Calculate new hash code for given string
        /// </summary>
        /// <param name="s">string to calculate hash code for</param>
        /// <returns>calculated hash code</returns>
        internal static int GetHashCode(string s)
        {
            if (s == null) throw new ArgumentNullException(nameof(s));
            // using a string type object because the .net string hash code function
            // may be (most likely is) platform dependent due to being native code.
            // we need a hash that is guaranteed platform independant
            var b = Encoding.Unicode.GetBytes(s);
            var c = Encoding.Unicode.GetChars(b);
            var hash = c.Length;
            
            for (var i = 0; i < c.Length; i++)
            {
                hash = (hash << 5) ^ (hash >> 27) ^ c[i];
            }
            // the final and guarantees that the sign bit is always 0
            return hash & 0x7FFFFFFF;
        }

        internal static bool IsAnAdministrator()
        {
            return IsWindowsAdministrator();
        }

        private static bool IsWindowsAdministrator()
        {
            var identity = WindowsIdentity.GetCurrent();
            if (identity == null) return false;
            var principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        private static bool IsRoot()
        {
            return getuid() == 0;
        }
    }
}
