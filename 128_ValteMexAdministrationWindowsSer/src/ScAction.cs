/*
 * Mirrors the Win32 SC_ACTION structure: an action type, either none or restart, and its delay in
 * milliseconds.
 */
using System.Runtime.InteropServices;

namespace ValteMex.Administration.WindowsServices
{
    internal enum ScActionType : uint
    {
        ScActionNone = 0,
        ScActionRestart = 1
    }

    internal struct ScAction
    {
        [MarshalAs(UnmanagedType.U4)] public ScActionType Type;

        [MarshalAs(UnmanagedType.U4)] public uint Delay;
    }
}
