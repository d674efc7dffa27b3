/*
 * Holds the predefined select elements for the Flows and IPGroupSegments tables, each with the CLR
 * type its values are read as. Most are plain columns; the IP group ID columns are derived by
 * mapping a segment ID column through IPGroupSegments, using that table's name and its key and
 * value columns. Static fields of Flows initialize in text order, so a derived field must stay
 * below the field it is built from, or it would read null during initialization.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Netflow.FastBit.Client.Querying {
    public static class FastBitTables {
        /// <summary>
        /// General columns like Bytes, Packets etc. used in Flows and Interfaces table
        /// </summary>
        public static class Flows {
            /// <summary>
            /// Byte and packet counters are read as 64-bit values.
            /// </summary>
            public static readonly FastBitSelectElement Bytes = new FastBitSelectElement("Bytes", typeof(long));
            public static readonly FastBitSelectElement Packets = new FastBitSelectElement("Packets", typeof(long));
            /// <summary>
            /// Selects TimeStamp but returns it as StartTimeUtc, so results and the type map use
            /// StartTimeUtc.
            /// </summary>
            public static readonly FastBitSelectElement TimeStamp = new FastBitSelectElement("TimeStamp", "StartTimeUtc", typeof(DateTime));
            public static string TimeStampLocalColumnName = "StartTime";
            public static readonly FastBitSelectElement NodeId = new FastBitSelectElement("NodeID", typeof(Int32));
            public static readonly FastBitSelectElement Protocol = new FastBitSelectElement("Protocol", typeof(byte));
            /// <summary>
            /// Selects ToS under the alias TosID.
            /// </summary>
            public static readonly FastBitSelectElement ToS = new FastBitSelectElement("ToS", "TosID", typeof(short));
            /// <summary>
            /// IPv4 addresses are held as 32-bit numbers; QueryHelper turns dotted search text into
            /// numeric BETWEEN ranges on fields like this one.
            /// </summary>
            public static readonly FastBitSelectElement SourceIP = new FastBitSelectElement("SourceIP", typeof(UInt32));
            public static readonly FastBitSelectElement DestinationIP = new FastBitSelectElement("DestinationIP", typeof(UInt32));
            public static readonly FastBitSelectElement Port = new FastBitSelectElement("Port", typeof(UInt16));
            public static readonly FastBitSelectElement InterfaceIDRx = new FastBitSelectElement("InterfaceIDRx", typeof(Int32));
            public static readonly FastBitSelectElement InterfaceIDTx = new FastBitSelectElement("InterfaceIDTx", typeof(Int32));
            public static readonly FastBitSelectElement SourceAS = new FastBitSelectElement("SourceAS", typeof(Int32));
            public static readonly FastBitSelectElement DestinationAS = new FastBitSelectElement("DestinationAS", typeof(Int32));
            public static readonly FastBitSelectElement SourceCountry = new FastBitSelectElement("SourceCountry", typeof(UInt16));
            public static readonly FastBitSelectElement DestinationCountry = new FastBitSelectElement("DestinationCountry", typeof(UInt16));
            public static readonly FastBitSelectElement ApplicationId = new FastBitSelectElement("ApplicationID", typeof(Int32));
            public static readonly FastBitSelectElement SourceIPGroupSegmentID = new FastBitSelectElement("SourceIPGroupSegmentID", typeof(Int32));
            /// <summary>
            /// Expression MAP_GROUP(IPGroupSegments(IPSegmentID,IPGroupID):SourceIPGroupSegmentID),
            /// aliased SourceIPGroupID, typed Int32 from the segment column.
            /// </summary>
            public static readonly FastBitSelectElement SourceIPGroupID = SourceIPGroupSegmentID.MapGroup(FastBitTables.IPGroupSegments.TableName,
                                                                                                 FastBitTables.IPGroupSegments.IPSegmentID,
                                                                                                 FastBitTables.IPGroupSegments.IPGroupID,
                                                                                                 "SourceIPGroupID");
            /// <summary>
            /// Shares the alias SourceIPGroupID with SourceIPGroupID, so the two can't be in one
            /// select list: FastBitQuery builds its type map with Dictionary.Add, which throws on a
            /// duplicate alias.
            /// </summary>
            public static readonly FastBitSelectElement SourceIPGroupIDConversation = SourceIPGroupSegmentID.MapConversation(FastBitTables.IPGroupSegments.TableName,
                                                                                                                     FastBitTables.IPGroupSegments.IPSegmentID,
                                                                                                                     FastBitTables.IPGroupSegments.IPGroupID,
                                                                                                                     "SourceIPGroupID");
            /// <summary>
            /// Must stay declared before the two derived destination group fields below.
            /// </summary>
            public static readonly FastBitSelectElement DestinationIPGroupSegmentID = new FastBitSelectElement("DestinationIPGroupSegmentID", typeof(Int32));
            public static readonly FastBitSelectElement DestinationIPGroupID = DestinationIPGroupSegmentID.MapGroup(FastBitTables.IPGroupSegments.TableName,
                                                                                                           FastBitTables.IPGroupSegments.IPSegmentID,
                                                                                                           FastBitTables.IPGroupSegments.IPGroupID,
                                                                                                           "DestinationIPGroupID");
            /// <summary>
            /// Same alias as DestinationIPGroupID, with the same one-per-select limit.
            /// </summary>
            public static readonly FastBitSelectElement DestinationIPGroupIDConversation = DestinationIPGroupSegmentID.MapConversation(FastBitTables.IPGroupSegments.TableName,
                                                                                                                              FastBitTables.IPGroupSegments.IPSegmentID,
                                                                                                                              FastBitTables.IPGroupSegments.IPGroupID,
                                                                                                                              "DestinationIPGroupID");
            /// <summary>
            /// The domain and hostname columns are the only string-typed ones in this catalog.
            /// </summary>
            public static readonly FastBitSelectElement SourceDomain = new FastBitSelectElement("SourceDomain", typeof(string));
            public static readonly FastBitSelectElement DestinationDomain = new FastBitSelectElement("DestinationDomain", typeof(string));
            public static readonly FastBitSelectElement SourceHostname = new FastBitSelectElement("SourceHostname", typeof(string));
            public static readonly FastBitSelectElement DestinationHostname = new FastBitSelectElement("DestinationHostname", typeof(string));

            public static readonly FastBitSelectElement Flags = new FastBitSelectElement("Flags", typeof(byte));

            /// <summary>
            /// Lists the 23 plain columns; the four derived group ID columns are not included. The
            /// list is one shared mutable instance, so any change is seen by every user of it.
            /// </summary>
            public static List<FastBitSelectElement> AllColumns = new List<FastBitSelectElement>() {
                Bytes,
                Packets,
                TimeStamp,
                NodeId,
                Protocol,
                ToS,
                SourceIP,
                DestinationIP,
                Port,
                InterfaceIDRx,
                InterfaceIDTx,
                SourceAS,
                DestinationAS,
                SourceCountry,
                DestinationCountry,
                ApplicationId,
                SourceIPGroupSegmentID,
                DestinationIPGroupSegmentID,
                SourceDomain,
                DestinationDomain,
                SourceHostname,
                DestinationHostname,
                Flags
            };
            public static readonly string TableName = "Flows";
        }
        /// <summary>
        /// IPGroupSegments table columns constants.
        /// </summary>
        public static class IPGroupSegments {
            /// <summary>
            /// ipv6 support is not yet avaliable, so this row is 4 for IPv4 and 0 for undefined.
            /// </summary>
            public static readonly FastBitSelectElement Version = new FastBitSelectElement("Version", typeof(Int32));
            /// <summary>
            /// Value column of the group maps built in Flows.
            /// </summary>
            public static readonly FastBitSelectElement IPGroupID = new FastBitSelectElement("IPGroupID", typeof(Int32));
            /// <summary>
            /// Key column of those maps, matched against a segment ID.
            /// </summary>
            public static readonly FastBitSelectElement IPSegmentID = new FastBitSelectElement("IPSegmentID", typeof(Int32));

            /// <summary>
            /// Holds all three columns of this class.
            /// </summary>
            public static List<FastBitSelectElement> AllColumns = new List<FastBitSelectElement>() {
                Version,
                IPGroupID, 
                IPSegmentID
            };

            /// <summary>
            /// Used as the mapping table name inside the Flows MAP_GROUP and MAP_CONV expressions.
            /// </summary>
            public static readonly string TableName = "IPGroupSegments";
        }
    }
}
