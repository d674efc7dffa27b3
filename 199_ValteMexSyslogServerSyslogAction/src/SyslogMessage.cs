/*
 * Holds one received syslog or trap message as a COM-visible object and renders parts of it. Most
 * property values are plain storage set by callers. FacilityString, LevelString and PriorityString
 * are instead computed on each read through the nested Constants tables, so they follow later
 * changes to Facility and Level. GetProcessedMessageText builds a fixed-width record from the
 * stored fields using the PlaceHolders widths, and Clone makes a shallow copy for callers that
 * hold only the interface.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;

using TextPlaceHolder = ValteMex.SyslogServer.SyslogAction.PlaceHolders;

namespace ValteMex.SyslogServer.SyslogAction
{
    /// <summary>
    /// With ClassInterfaceType.None and ISyslogMessage as the default interface, COM clients see
    /// members only through that interface, so class-only members such as GetProcessedMessageText
    /// are not reachable there.
    /// </summary>
    [ComVisible(true)]
    [Guid("C00D1BE1-6DE7-4D96-842D-7C781097CD70")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ISyslogMessage))]
    public class SyslogMessage : ISyslogMessage
    {
        public string Time { get; set; }
        public string MilliSeconds { get; set; }
        public string Date { get; set; }
        public string UniqueMsgNum { get; set; }
        public Int16 TimeAndDateAsInteger { get; set; }
        public string DateTimeStamp { get; set; }
        public string SocketPeerAddress { get; set; }
        public string PeerAddress { get; set; }
        public string PeerAddressHex { get; set; }
        public string PeerName { get; set; }
        public string PeerDomain { get; set; }
        public string OriginalAddress { get; set; }
        public int PeerPort { get; set; }
        public string LocalAddress { get; set; }
        public int localPort { get; set; }
        public Int16 InputSource { get; set; }
        public Int16 Facility { get; set; }
        /// <summary>
        /// Computed on each read, so a stored Facility above 30 makes this getter throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string FacilityString { get { return ToFacilityString(Facility); } }
        public Int16 Level { get; set; }
        public string LevelString { get { return ToLevelString(Level); } }
        public Int16 Priority { get; set; }
        /// <summary>
        /// Built from Facility and Level, not from the stored Priority value; for example, Facility
        /// 4 and Level 3 give Auth.Error.
        /// </summary>
        public string PriorityString { get { return ToPriorityString(Facility, Level); } }
        public string RFCHeader { get; set; }
        public string RFCHostname { get; set; }
        public string RFCDate { get; set; }
        public string RFCPIDTag { get; set; }
        public string RawMessageText { get; set; }
        public string CleanMessageText { get; set; }
        public string ProcessedMessageText { get; set; }
        public int RemotePort { get; set; }

        public ITrapPacket CurrentTrapMsg { get; set; }

        public Boolean isTrap { get; set; }
        public object Custom01 { get; set; }
        public object Custom02 { get; set; }
        public object Custom03 { get; set; }
        public object Custom04 { get; set; }
        public object Custom05 { get; set; }
        public object Custom06 { get; set; }
        public object Custom07 { get; set; }
        public object Custom08 { get; set; }
        public object Custom09 { get; set; }
        public object Custom10 { get; set; }
        public object Custom11 { get; set; }
        public object Custom12 { get; set; }
        public object Custom13 { get; set; }
        public object Custom14 { get; set; }
        public object Custom15 { get; set; }
        public object Custom16 { get; set; }

        #region ISyslogMessage Methods
        /// <summary>
        /// MemberwiseClone copies every field, but reference fields such as CurrentTrapMsg and the
        /// Custom objects are shared with the original. Changing a trap packet through the copy
        /// therefore also changes it for the source.
        /// </summary>
        public void Clone(ref ISyslogMessage syslogMessage)
        {
            syslogMessage = MemberwiseClone() as ISyslogMessage;
        }

        /// <summary>
        /// Returns the record and does not store it in ProcessedMessageText. The field order is
        /// Date, DateTimeStamp, a fixed six-zero block, milliseconds, local address, original
        /// address, local port, remote port, InputSource and the raw text; only the six fields
        /// after the zero block are fixed width.
        /// </summary>
        public string GetProcessedMessageText(AddressFamily addressFamily)
        {
            // Right-aligns original in a column as wide as leadingSpaces by prefixing the spaces
            // and keeping the last N characters, where N is the placeholder length. With the
            // three-space placeholder, "7" becomes "  7" and "1234" is cut to "234", losing its
            // leading characters. A null original yields only spaces.
            Func<string, string, string> TrimAndPrePadString = (original, leadingSpaces) =>
            {
                var leadedText = leadingSpaces + original;
                return leadedText.Substring(leadedText.Length - leadingSpaces.Length, leadingSpaces.Length);
            };

            // Only InterNetwork selects the narrower Ip width; every other family, including
            // InterNetworkV6, uses IpV6, and both address columns share the chosen width.
            var ipPlaceHolder = addressFamily == AddressFamily.InterNetwork ? TextPlaceHolder.Ip : TextPlaceHolder.IpV6;

            var val = new StringBuilder();
            // Date, DateTimeStamp, InputSource and RawMessageText are not padded, so the lengths
            // of the first two set where the fixed columns start, and Append adds nothing for a
            // null string. Ports are written as decimal text in a five-wide column, so 514 becomes
            // "  514".
            val.Append(this.Date)
                .Append(this.DateTimeStamp)
                .Append("000000") //Static Date & TimeStamp in processed message.  This is required to keep back-compatibility with the Universal Device Pollers
                .Append(TrimAndPrePadString(this.MilliSeconds, TextPlaceHolder.MilliSeconds))
                .Append(TrimAndPrePadString(this.LocalAddress, ipPlaceHolder))
                .Append(TrimAndPrePadString(this.OriginalAddress, ipPlaceHolder))
                .Append(TrimAndPrePadString(this.localPort.ToString(), TextPlaceHolder.Port))
                .Append(TrimAndPrePadString(this.RemotePort.ToString(), TextPlaceHolder.Port))
                .Append(this.InputSource)
                .Append(this.RawMessageText);

            return val.ToString();
        }

        /// <summary>
        /// Delegates to the nested Constants table, so the instance methods and the property
        /// getters share one mapping.
        /// </summary>
        public string ToFacilityString(Int16 facility)
        {
            return Constants.ToFacilityString(facility);
        }

        public string ToLevelString(Int16 level)
        {
            return Constants.ToLevelString(level);
        }

        /// <summary>
        /// Throws when either value is out of range for its table.
        /// </summary>
        public string ToPriorityString(Int16 facility, Int16 level)
        {
            return $"{Constants.ToFacilityString(facility)}.{Constants.ToLevelString(level)}";
        }
        #endregion

        #region Internal Constants
        static class Constants
        {
            /// <summary>
            /// Codes 0 to 23 give facility names and 24 gives a no-change marker. Values from 25 to
            /// 30 and any negative value fall to the default branch and return an empty string,
            /// because the only upper test is facility &lt;= 30. Anything above 30 throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public static string ToFacilityString(Int16 facility)
            {
                switch (facility)
                {
                    case 0:
                        return "Kernel";
                    case 1:
                        return "User";
                    case 2:
                        return "Mail";
                    case 3:
                        return "Daemon";
                    case 4:
                        return "Auth";
                    case 5:
                        return "Syslog";
                    case 6:
                        return "Lpr";
                    case 7:
                        return "News";
                    case 8:
                        return "UUCP";
                    case 9:
                        return "Cron";
                    case 10:
                        return "System0";
                    case 11:
                        return "System1";
                    case 12:
                        return "System2";
                    case 13:
                        return "System3";
                    case 14:
                        return "System4";
                    case 15:
                        return "System5";
                    case 16:
                        return "Local0";
                    case 17:
                        return "Local1";
                    case 18:
                        return "Local2";
                    case 19:
                        return "Local3";
                    case 20:
                        return "Local4";
                    case 21:
                        return "Local5";
                    case 22:
                        return "Local6";
                    case 23:
                        return "Local7";
                    case 24:
                        return "- No Change -";
                    default:
                        if (facility <= 30)
                            return string.Empty;

                        throw new ArgumentOutOfRangeException("facility", string.Format("Value {0} is outside the valid range (0 - 30)", facility));
                }
            }

            /// <summary>
            /// Codes 0 to 7 give level names and 8 gives a no-change marker. The values 9 and 10
            /// and any negative value return an empty string, and values above 10 throw
            /// ArgumentOutOfRangeException.
            /// </summary>
            public static string ToLevelString(Int16 level)
            {
                switch (level)
                {
                    case 0:
                        return "Emerg";
                    case 1:
                        return "Alert";
                    case 2:
                        return "Critical";
                    case 3:
                        return "Error";
                    case 4:
                        return "Warning";
                    case 5:
                        return "Notice";
                    case 6:
                        return "Info";
                    case 7:
                        return "Debug";
                    case 8:
                        return "- No Change -";
                    default:
                        if (level <= 10)
                            return string.Empty;

                        throw new ArgumentOutOfRangeException("level", string.Format("Value {0} is outside the valid range (0 - 7)", level));
                }
            }
        }
        #endregion
    }
}
