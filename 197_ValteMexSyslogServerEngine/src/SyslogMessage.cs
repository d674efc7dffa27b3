/*
 * Holds one received syslog or SNMP trap message as a COM-visible struct and can flatten it into a
 * single fixed-layout text line. GetProcessedMessageText joins date, timestamp, padded
 * milliseconds, local and original addresses, padded local and remote ports, input source and raw
 * text in that order. The address column width comes from the address family, and the other widths
 * come from the PlaceHolders lengths.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;

namespace ValteMex.SyslogServer.Engine
{
    /// <summary>
    /// Sequential layout with BSTR marshaling fixes the unmanaged field order, so reordering,
    /// inserting or retyping fields changes the layout any unmanaged caller sees.
    /// </summary>
    [Guid("C00D1BE1-6DE7-4D96-842D-7C781097CD70"), StructLayout(LayoutKind.Sequential)]
    public struct SyslogMessage
    {
// ReSharper disable once InconsistentNaming
        [MarshalAs(UnmanagedType.BStr)]
        public string Time;
        public short MilliSeconds;
// ReSharper disable once InconsistentNaming
        [MarshalAs(UnmanagedType.BStr)]
        public string Date;
        [MarshalAs(UnmanagedType.BStr)]
        public string UniqueMsgNum;
        public short TimeAndDateAsInteger;
        [MarshalAs(UnmanagedType.BStr)]
        public string DateTimeStamp;
        [MarshalAs(UnmanagedType.BStr)]
        public string SocketPeerAddress;
        [MarshalAs(UnmanagedType.BStr)] 
        public string PeerAddress;
        [MarshalAs(UnmanagedType.BStr)]
        public string PeerAddressHex;
        [MarshalAs(UnmanagedType.BStr)]
        public string PeerName;
        [MarshalAs(UnmanagedType.BStr)]
        public string PeerDomain;
        [MarshalAs(UnmanagedType.BStr)]
        public string OriginalAddress;
        public int PeerPort;
        [MarshalAs(UnmanagedType.BStr)]
        public string LocalAddress;
        public int localPort;
        public short InputSource;
        public short Facility;
        public short Level; // also known as Severity
        public short Priority;
        [MarshalAs(UnmanagedType.BStr)]
        public string RFCHeader;
        [MarshalAs(UnmanagedType.BStr)]
        public string RFCHostname;
        [MarshalAs(UnmanagedType.BStr)]
        public string RFCDate;
        [MarshalAs(UnmanagedType.BStr)]
        public string RFCPIDTag;
        [MarshalAs(UnmanagedType.BStr)]
        public string RawMessageText;
        [MarshalAs(UnmanagedType.BStr)]
        public string CleanMessageText;
        [MarshalAs(UnmanagedType.BStr)]
        public string ProcessedMessageText;
        public int RemotePort;
        public TrapPacket CurrentTrapMsg;
        public bool isTrap;
        /// <summary>
        /// The sixteen Custom slots are plain objects that nothing in this struct reads or writes.
        /// </summary>
        public object Custom01;
        public object Custom02;
        public object Custom03;
        public object Custom04;
        public object Custom05;
        public object Custom06;
        public object Custom07;
        public object Custom08;
        public object Custom09;
        public object Custom10;
        public object Custom11;
        public object Custom12;
        public object Custom13;
        public object Custom14;
        public object Custom15;
        public object Custom16;

        /// <summary>
        /// The result depends on the caller passing the family that matches LocalAddress and
        /// OriginalAddress, because the family alone picks the width of both address columns.
        /// </summary>
        public string GetProcessedMessageText(AddressFamily addressFamily)
        {
            // This right-aligns a value in a field as wide as the placeholder by prefixing the
            // spaces and keeping the last characters. With three spaces, 7 becomes two spaces and
            // then 7, and 1234 becomes 234, so longer values lose their leftmost characters. A
            // null value yields only spaces, because concatenation treats null as empty.
            Func<string, string, string> pad = (original, leadingSpaces) =>
                                                {
                                                    string returnVal = leadingSpaces + original;
                                                    returnVal = returnVal.Substring(returnVal.Length - leadingSpaces.Length, leadingSpaces.Length);
                                                    return returnVal;
                                                };

// ReSharper disable once InconsistentNaming
            string lineIP = addressFamily == AddressFamily.InterNetwork ? 
                                                            PlaceHolders.Ip : PlaceHolders.IpV6;
            StringBuilder stringBuilder = new StringBuilder();
            // Date, DateTimeStamp, InputSource and RawMessageText are appended unpadded, so their
            // lengths shift every later column. A null string appends nothing. RemotePort is used
            // here, while PeerPort is not.
            stringBuilder.Append(Date)
                         .Append(DateTimeStamp)
                         .Append("000000")
                         .Append(pad(MilliSeconds.ToString(), PlaceHolders.MilliSeconds))
                         .Append(pad(LocalAddress, lineIP))
                         .Append(pad(OriginalAddress, lineIP))
                         .Append(pad(localPort.ToString(), PlaceHolders.Port))
                         .Append(pad(RemotePort.ToString(), PlaceHolders.Port))
                         .Append(InputSource)
                         .Append(RawMessageText);

            return stringBuilder.ToString();
        }
    }
}
