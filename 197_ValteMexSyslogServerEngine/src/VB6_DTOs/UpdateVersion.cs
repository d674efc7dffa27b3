/*
 * Carries four text fields to COM clients as a record with a fixed Guid; each field crosses as a
 * BSTR, and a null string arrives as a null BSTR.
 */
using System.Runtime.InteropServices;

namespace ValteMex.SyslogServer.Engine.VB6_DTOs
{
    [ComVisible(true)]
    [Guid("55A745D2-BC6D-48D0-8D8A-B41616CF151E")]
    public struct UpdateVersion
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string DateReleased;
        [MarshalAs(UnmanagedType.BStr)]
        public string Version;
        [MarshalAs(UnmanagedType.BStr)]
        public string Link;
        [MarshalAs(UnmanagedType.BStr)]
        public string Text;
    }
}
