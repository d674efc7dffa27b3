/*
 * Reads a package ID hidden in SWInterfaces.dll, located beside the executing assembly, and turns
 * it into a license count or a poller flag. ExtractPackageInfo finds a fixed marker in the file's
 * bytes, XORs the next 80 characters with a repeating key and trims them at a suffix marker.
 * GetPackageIdFromFile splits the result into comma-separated pairs and parses the ID. Every call
 * reads the file again, and no state is kept between calls.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;
using ValteMex.Logging;

namespace ValteMex.Orion.Common
{
    static class Licensing
    {
        private static readonly Log log = new Log();

        internal static int GetLicenseCount()
        {
            // Returns -1 for no limit; unknown IDs, including the 0 from a failed parse, fall to
            // the default of 0.
            switch (GetPackageIdFromFile())
            {
                case 6140: //100
                    return 100;
                case 6141: //250
                    return 250;
                case 6142: //500
                    return 500;
                case 6143: //2000
                    return 2000;
                case 6144:
                case 6145:
                case 6146:
                    //unlimited
                    return -1;
                case 6147:
                    return 0;
                default:
                    return 0;
            }
        }

        internal static bool IsAdditionalPoller()
        {
            return (GetPackageIdFromFile() == 6145);
        }

        internal static int GetPackageIdFromFile()
        {
            // CodeBase is a URI, so LocalPath turns it into a file system path.
            string file = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            string dllFile = Path.Combine(Path.GetDirectoryName(file), "SWInterfaces.dll");
            string packageInfo = ExtractPackageInfo(dllFile);
            {
                foreach (string keyvalue in packageInfo.Split(new[] { ',' }))
                {
                    // The limit of 2 keeps any later '=' inside the value; the number is taken
                    // after the first colon, so a value with no colon throws
                    // IndexOutOfRangeException.
                    string[] info = keyvalue.Split(new[] { '=' }, 2);
                    if (info[0] == "ID")
                    {
                        string[] val = info[1].Split(new[] { ':' });
                        int packageId;
                        int.TryParse(val[1], out packageId);
                        return packageId;
                    }
                }
            }
            throw new ApplicationException("Package info did not contain the 'ID' value");
        }

        internal static string ExtractPackageInfo(string filename)
        {
            //read the dll file into a byte array
            byte[] bytes = File.ReadAllBytes(filename);
            //convert from ASCII to Unicode
            string bytesAsString = Encoding.ASCII.GetString(bytes);
            //search for the prefix
            int index = bytesAsString.IndexOf("X\0#\0X\0$");
            if (index < 0)
            {
                //the prefix is absent
                throw new ApplicationException("Prefix not found.");
            }

            // Throws ArgumentOutOfRangeException if fewer than 80 characters follow the marker.
            string packageInfo = bytesAsString.Substring(("X\0#\0X\0$").Length + index, 80);
            packageInfo = EncodePackageInfo(packageInfo);
            if (packageInfo.StartsWith("@"))
            {
                packageInfo = "<none>";
            }

            int indexOfSuffix = packageInfo.IndexOf("-@@-");
            // The suffix is cut only when it appears after position 0.
            if (indexOfSuffix > 0)
            {
                packageInfo = packageInfo.Substring(0, indexOfSuffix);
            }
            return packageInfo;
        }

        internal static string EncodePackageInfo(string text)
        {
            byte[] buffKey = Encoding.ASCII.GetBytes("<PACKAGE_INFO_KEY>");
            byte[] line = Encoding.ASCII.GetBytes(text);
            byte[] bytes = new byte[line.Length];
            for (int i = 0; i < line.Length; i++)
            {
                // Byte i uses key byte i mod key length; XOR twice restores the input, so this
                // both encodes and decodes.
                bytes[i] = (byte)(line[i] ^ buffKey[i % buffKey.Length]);
            }

            return Encoding.ASCII.GetString(bytes);
        }
    }
}
