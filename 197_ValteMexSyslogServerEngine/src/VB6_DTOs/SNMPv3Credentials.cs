/*
 * Holds one set of SNMPv3 user credentials as a COM-visible record, with text as BSTRs and the
 * other values as shorts; PropSettings carries an array of these.
 */
using System.Runtime.InteropServices;

namespace ValteMex.SyslogServer.Engine.VB6_DTOs
{
    [ComVisible(true)]
    [Guid("EDE1A457-FF81-445D-813C-7E7A5255EA9F")]
    public struct SNMPv3Credentials
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string Username;
        public short AAlg;
        [MarshalAs(UnmanagedType.BStr)]
        public string APassword;
        public short PAlg;
        [MarshalAs(UnmanagedType.BStr)]
        public string PPassword;
        public short SecLevel;
    }
}
