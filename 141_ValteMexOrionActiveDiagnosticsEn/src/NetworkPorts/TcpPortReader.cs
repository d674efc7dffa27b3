/*
 * Lazily lists the machine's IPv4 TCP connections with their owning process ids.
 * GetExtendedTcpTable is called twice: once to size an unmanaged buffer and once to fill it. The
 * packed rows are then walked and each is converted into a TcpRow. No work, not even the sizing
 * call, happens until the sequence is first enumerated, and the buffer lives until enumeration
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;

namespace ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts
{
    internal static class TcpPortReader
    {
        /// <summary>
        /// Two-call pattern: the first call with a null buffer only fills bytesNeeded. If
        /// connections are added between the calls, the second call fails and yields nothing.
        /// </summary>
        public static IEnumerable<TcpRow> GetAllTcpConnections()
        {
            int bytesNeeded = 0;
            NativeMethods.GetExtendedTcpTable(IntPtr.Zero,
                ref bytesNeeded,
                true,
                NativeMethods.AF_INET,
                NativeMethods.TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL,
                0);
            // Freed in the finally block, which runs only when the iterator completes or is
            // disposed.
            IntPtr buffTable = Marshal.AllocHGlobal(bytesNeeded);

            try
            {
                uint result = NativeMethods.GetExtendedTcpTable(buffTable,
                    ref bytesNeeded,
                    true,
                    NativeMethods.AF_INET,
                    NativeMethods.TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL,
                    0);
                // Any nonzero code ends the sequence with no rows, and the finally block still
                // frees the buffer.
                if (result != 0)
                {
                    yield break;
                }

                // Only dwNumEntries is used from this struct, because the rows are read one at a
                // time below.
                var tab = (NativeMethods.MIB_TCPTABLE_OWNER_PID) Marshal.PtrToStructure(buffTable, typeof (NativeMethods.MIB_TCPTABLE_OWNER_PID));
                // Rows start right after the 4-byte entry count.
                var rowPtr = (IntPtr) ((long) buffTable + Marshal.SizeOf(tab.dwNumEntries));

                for (int i = 0; i < tab.dwNumEntries; i++)
                {
                    var tcpRow = (NativeMethods.MIB_TCPROW_OWNER_PID)Marshal.PtrToStructure(rowPtr, typeof(NativeMethods.MIB_TCPROW_OWNER_PID));
                    // The pointer moves on by the marshalled row size, so rows are expected to lie
                    // back to back.
                    rowPtr = (IntPtr) ((long) rowPtr + Marshal.SizeOf(tcpRow));
                    var row = new TcpRow
                    {
                        LocalAddress = new IPAddress(tcpRow.localAddr),
                        LocalPort = BitConverter.ToUInt16(Enumerable.Reverse(tcpRow.localPort).ToArray(), 2),
                        RemoteAddress = new IPAddress(tcpRow.remoteAddr),
                        RemotePort = BitConverter.ToUInt16(Enumerable.Reverse(tcpRow.remotePort).ToArray(), 2),
                        ProcessId = (int) tcpRow.owningPid
                    };
                    // Each row is produced before the next one is read, so a caller that stops
                    // early never reads the rest.
                    yield return row;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffTable);
            }
        }
    }

    internal class TcpRow
    {
        public IPAddress LocalAddress { get; set; }
        public int LocalPort { get; set; }
        public IPAddress RemoteAddress { get; set; }
        public int RemotePort { get; set; }
        public int ProcessId { get; set; }
    }
}
