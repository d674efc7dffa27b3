/*
 * Dual COM interface through which clients read and write one syslog message. It covers timing,
 * peer and local addressing, facility and level codes with read-only text forms, RFC header parts,
 * three stages of message text, an optional trap packet and sixteen untyped custom slots. Clone
 * hands back a copy through its ref parameter, and the To...String methods turn codes into names.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace ValteMex.SyslogServer.SyslogAction
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("595C4AF9-A5A2-4DFC-895E-9EAD4CEF3832")]
    public interface ISyslogMessage
    {
        #region Properties
        /// <summary>
        /// As a dual interface, the member order and signatures form the COM contract, so
        /// reordering, inserting or changing members breaks clients built against it.
        /// </summary>
        string Time { get; set; }
        string MilliSeconds { get; set; }
        string Date { get; set; }
        string UniqueMsgNum { get; set; }
        Int16 TimeAndDateAsInteger { get; set; }
        string DateTimeStamp { get; set; }
        string SocketPeerAddress { get; set; }
        string PeerAddress { get; set; }
        string PeerAddressHex { get; set; }
        string PeerName { get; set; }
        string PeerDomain { get; set; }
        string OriginalAddress { get; set; }
        int PeerPort { get; set; }
        string LocalAddress { get; set; }
        int localPort { get; set; }
        Int16 InputSource { get; set; }
        Int16 Facility { get; set; }
        string FacilityString { get; }
        Int16 Level { get; set; }
        string LevelString { get; }
        Int16 Priority { get; set; }
        string PriorityString { get; }
        string RFCHeader { get; set; }
        string RFCHostname { get; set; }
        string RFCDate { get; set; }
        string RFCPIDTag { get; set; }
        string RawMessageText { get; set; }
        string CleanMessageText { get; set; }
        string ProcessedMessageText { get; set; }
        int RemotePort { get; set; }
        ITrapPacket CurrentTrapMsg { get; set; }
        Boolean isTrap { get; set; }

        object Custom01 { get; set; }
        object Custom02 { get; set; }
        object Custom03 { get; set; }
        object Custom04 { get; set; }
        object Custom05 { get; set; }
        object Custom06 { get; set; }
        object Custom07 { get; set; }
        object Custom08 { get; set; }
        object Custom09 { get; set; }
        object Custom10 { get; set; }
        object Custom11 { get; set; }
        object Custom12 { get; set; }
        object Custom13 { get; set; }
        object Custom14 { get; set; }
        object Custom15 { get; set; }
        object Custom16 { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// The ref parameter receives the copy, and the caller's original reference is overwritten.
        /// </summary>
        void Clone(ref ISyslogMessage syslogMessage);
        string ToFacilityString(Int16 facility);
        string ToLevelString(Int16 level);
        string ToPriorityString(Int16 facility, Int16 level);
        #endregion
    }
}
