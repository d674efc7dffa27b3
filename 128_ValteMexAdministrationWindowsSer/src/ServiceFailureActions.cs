/*
 * Mirrors Win32 SERVICE_FAILURE_ACTIONS with ANSI strings. LpsaActions points to CActions
 * consecutive ScAction entries, and DwResetPeriod is in seconds.
 */
using System;
using System.Runtime.InteropServices;

namespace ValteMex.Administration.WindowsServices
{
    internal struct ServiceFailureActions
    {
        [MarshalAs(UnmanagedType.U4)]
        public uint DwResetPeriod;

        [MarshalAs(UnmanagedType.LPStr)]
        public string LpRebootMsg;

        [MarshalAs(UnmanagedType.LPStr)]
        public string LpCommand;

        [MarshalAs(UnmanagedType.U4)]
        public uint CActions;

        public IntPtr LpsaActions;
    }
}
