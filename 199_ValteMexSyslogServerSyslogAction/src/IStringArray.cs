/*
 * Dual COM interface for an indexable list of strings, replaced whole through the late-bound Set.
 */
using System.Runtime.InteropServices;

namespace ValteMex.SyslogServer.SyslogAction
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("F22E7816-72C9-47F4-86C9-50FE1A3C0A1A")]
    public interface IStringArray
    {
        void Set(dynamic array);
        string this[int index] { get; set; }
    }
}
