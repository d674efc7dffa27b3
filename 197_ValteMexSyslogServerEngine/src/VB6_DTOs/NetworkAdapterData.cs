/*
 * COM-visible adapter record whose two strings are marshalled as BSTR, so the COM client receives
 * them as native strings.
 */
using System.Runtime.InteropServices;
namespace ValteMex.SyslogServer.Engine.VB6_DTOs
{
    [ComVisible(true)]
    [Guid("45327F78-1171-460C-BE9D-EF80A3CCD26B")]
    public struct NetworkAdapterData
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string Description;

        [MarshalAs(UnmanagedType.BStr)]
        public string Name;
    }
}
