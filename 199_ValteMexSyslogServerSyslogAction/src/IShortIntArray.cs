/*
 * Dual COM interface for an indexable list of short values; Set takes a dynamic argument, so its
 * conversion is resolved at run time.
 */
using System.Runtime.InteropServices;


namespace ValteMex.SyslogServer.SyslogAction
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("908C261F-E061-4FFA-9B13-E67D2E5DC80D")]
    public interface IShortIntArray
    {
        void Set(dynamic array);
        short this[int index] { get; set; }
    }
}
