/*
 * Reads the machine's DNS host name through the Win32 GetComputerNameEx call and checks it against
 * a length and character rule and against the current user name. Each parameterless public check
 * fetches the name first and returns false if that call fails.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace ValteMex.Orion.Installer
{
    public class Hostname
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool GetComputerNameEx(COMPUTER_NAME_FORMAT NameType, StringBuilder lpBuffer, ref uint lpnSize);

        enum COMPUTER_NAME_FORMAT
        {
            ComputerNameNetBIOS,
            ComputerNameDnsHostname,
            ComputerNameDnsDomain,
            ComputerNameDnsFullyQualified,
            ComputerNamePhysicalNetBIOS,
            ComputerNamePhysicalDnsHostname,
            ComputerNamePhysicalDnsDomain,
            ComputerNamePhysicalDnsFullyQualified,
        }

        private static bool GetHostName(out string hostname)
        {
            hostname = null;
            // The buffer holds 255 characters, and nameSize is passed by reference to the call; if
            // the call fails, hostname stays null and false is returned.
            uint nameSize = (256 - 1);
            var nameBuilder = new StringBuilder((int)nameSize);
            if (!GetComputerNameEx(COMPUTER_NAME_FORMAT.ComputerNameDnsHostname, nameBuilder, ref nameSize))
                return false;
            hostname = nameBuilder.ToString();
            return true;
        }

        public static bool VerifyRFCStandard()
        {
            string hostname;
            return GetHostName(out hostname) && VerifyRFCStandard(hostname);
        }

        public static bool VerifyRFCStandard(string hostname)
        {
            // Allows at most 15 characters, using only letters, digits, hyphen and dot. For
            // example "orion-db01" passes, "orion_db" fails on the underscore, and any
            // 16-character name fails on length.
            return hostname.Length <= 15 && Regex.IsMatch(hostname, @"^[a-zA-Z0-9\-\.]+$");
        }

        public static bool VerifyUserIsDifferentFromCoputername()
        {
            string hostname;
            // The comparison ignores case, so a host named "ADMIN" and a user "admin" count as the
            // same, and the method returns false.
            return (GetHostName(out hostname) && String.Compare(hostname, Environment.UserName, StringComparison.InvariantCultureIgnoreCase) != 0);
        }
    }
}
