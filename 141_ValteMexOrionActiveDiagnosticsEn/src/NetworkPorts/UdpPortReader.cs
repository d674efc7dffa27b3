/*
 * Lazily lists local IPv4 UDP endpoints and their owning process ids. GetExtendedUdpTable is
 * called once with no buffer to learn the size, then again into an unmanaged buffer. That buffer's
 * packed rows are read one at a time into UdpRow objects. Both calls run only when enumeration
 * starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;

namespace ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts
{
    internal static class UdpPortReader
    {
        /// <summary>
        /// Same two-call sizing pattern as the TCP reader. The UDP owner table carries no remote
        /// endpoint.
        /// </summary>
        public static IEnumerable<UdpRow> GetAllUdpConnections()
        {
            int bytesNeeded = 0;
            NativeMethods.GetExtendedUdpTable(IntPtr.Zero,
                ref bytesNeeded,
                true,
                NativeMethods.AF_INET,
                NativeMethods.UDP_TABLE_CLASS.UDP_TABLE_OWNER_PID,
                0);

            // Released in the finally block, so callers must finish or dispose the enumeration to
            // free it.
            IntPtr buffTable = Marshal.AllocHGlobal(bytesNeeded);
            try
            {
                uint result = NativeMethods.GetExtendedUdpTable(buffTable,
                    ref bytesNeeded,
                    true,
                    NativeMethods.AF_INET,
                    NativeMethods.UDP_TABLE_CLASS.UDP_TABLE_OWNER_PID,
                    0);
                // A nonzero code gives an empty sequence rather than an exception.
                if (result != 0)
                {
                    yield break;
                }

                var tab = (NativeMethods.MIB_UDPTABLE_OWNER_PID) Marshal.PtrToStructure(buffTable, typeof (NativeMethods.MIB_UDPTABLE_OWNER_PID));
                // Skips the 4-byte dwNumEntries header to reach the first row.
                var rowPtr = (IntPtr) ((long) buffTable + Marshal.SizeOf(tab.dwNumEntries));

                for (int i = 0; i < tab.dwNumEntries; i++)
                {
                    var udpRow = (NativeMethods.MIB_UDPROW_OWNER_PID)Marshal.PtrToStructure(rowPtr, typeof(NativeMethods.MIB_UDPROW_OWNER_PID));
                    // The pointer advances by the marshalled row size, which keeps it on the next
                    // packed row.
                    rowPtr = (IntPtr) ((long) rowPtr + Marshal.SizeOf(udpRow));
                    var row = new UdpRow
                    {
                        LocalAddress = new IPAddress(udpRow.localAddr),
                        LocalPort = BitConverter.ToUInt16(Enumerable.Reverse(udpRow.localPort).ToArray(), 2),
                        ProcessId = (int) udpRow.owningPid
                    };
                    yield return row;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffTable);
            }
        }
    }

    /// <summary>
    /// It is filled by the loop above, where ProcessId is the owning pid cast to int.
    /// </summary>
    internal class UdpRow
    {
        public IPAddress LocalAddress { get; set; }
        public int LocalPort { get; set; }
        public int ProcessId { get; set; }
    }
}
