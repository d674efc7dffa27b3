/*
 * Reads the computer's fully qualified name through the Win32 GetComputerNameEx call. It first
 * asks for the required buffer size, then fills a buffer of that size, and returns null if either
 * call fails.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace ValteMex.Orion.ServiceDirectory
{
    internal static class UnsafeMethods
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool GetComputerNameEx(int nameType, StringBuilder nameBuffer, ref uint nameBufferSize);

        public static string GetFqdnComputerName()
        {
            uint bufferSize = 0;
            // The first call passes no buffer so that it fails and reports the size it needs. Only
            // error code 0xEA with a size that fits in an int leads on to the second call.
            if (!GetComputerNameEx(3, null, ref bufferSize) && Marshal.GetLastWin32Error() == 0xEA &&
                bufferSize <= 2147483647)
            {
                StringBuilder buffer = new StringBuilder((int) bufferSize);
                if (GetComputerNameEx(3, buffer, ref bufferSize))
                    return buffer.ToString();
            }

            return null;
        }
    }
}
