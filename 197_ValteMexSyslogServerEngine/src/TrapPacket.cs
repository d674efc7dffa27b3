/*
 * Carries the fields of one received SNMP trap as a COM-visible struct, embedded in SyslogMessage
 * as CurrentTrapMsg next to the isTrap flag.
 */
using System;
using System.Runtime.InteropServices;

namespace ValteMex.SyslogServer.Engine
{
    /// <summary>
    /// Sequential layout fixes field order for unmanaged callers. Strings marshal as BSTRs, the
    /// three arrays as SAFEARRAYs, and tSysupTime as an untyped object, so changing a field's type
    /// or order changes the unmanaged contract.
    /// </summary>
    [Guid("384D3CC8-DE33-4F2E-8D9F-CEE12E8C312F"), StructLayout(LayoutKind.Sequential)]
    public struct TrapPacket
    {        
        public short tSNMPVersion;
        public object tSysupTime;
        public int tLocalPort;
        public int tRequestId;
        [MarshalAs(UnmanagedType.BStr)]
        public string tLocalHost;
        [MarshalAs(UnmanagedType.BStr)]
        public string tLocalEngineId;
        [MarshalAs(UnmanagedType.BStr)]
        public string tCommunity;
        [MarshalAs(UnmanagedType.BStr)]
        public string tTrapOID;
        [MarshalAs(UnmanagedType.BStr)]
        public string tTrapEnterprise;
        [MarshalAs(UnmanagedType.BStr)]
        public string tAgentAddress;
        public short tObjectCount;
        [MarshalAs(UnmanagedType.SafeArray)]
        public string[] tObjectId;
        [MarshalAs(UnmanagedType.SafeArray)]
        public string[] tObjectValue;
        [MarshalAs(UnmanagedType.SafeArray)]
        public short[] tObjType;
        [MarshalAs(UnmanagedType.BStr)]
        public string tspec_type;
        [MarshalAs(UnmanagedType.BStr)]
        public string tGen_Trap;
        [MarshalAs(UnmanagedType.BStr)]
        public string tObjectSet;
        [MarshalAs(UnmanagedType.BStr)]
        public string tUser;
        public short tSecurityType;         
    }
}
