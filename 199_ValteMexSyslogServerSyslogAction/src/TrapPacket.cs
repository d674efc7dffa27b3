/*
 * COM-visible implementation of ITrapPacket with plain auto-properties; it creates its three
 * arrays up front and starts SNMPVersion at 1.
 */
using System.Runtime.InteropServices;


namespace ValteMex.SyslogServer.SyslogAction
{
    [ComVisible(true)]
    [Guid("384D3CC8-DE33-4F2E-8D9F-CEE12E8C312F")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ITrapPacket))]
    public class TrapPacket
        : ITrapPacket
    {
        public short SNMPVersion { get; set; } = 1;
        public object UpTime { get; set; }
        public int localPort { get; set; }
        public int RequestID { get; set; }
        public string LocalHost { get; set; }
        public string LocalEngineId { get; set; }
        public string Community { get; set; }
        public string TrapOID { get; set; }
        public string TrapEnterprise { get; set; }
        public string AgentAddress { get; set; }
        public int ObjectCount { get; set; }

        /// <summary>
        /// Created with the packet and never replaced, so ObjectId is never null, but indexing it
        /// throws until its Set or SetTypedArray runs.
        /// </summary>
        public StringArray ObjectId { get; } = new StringArray();

        public StringArray ObjectValue { get; } = new StringArray();

        public ShortIntArray ObjectType { get; } = new ShortIntArray();

        public string SpecificTrap { get; set; }
        public string GenericTrap { get; set; }
        public string ObjectSet { get; set; }
        public string TrapUser { get; set; }
        /// <summary>
        /// Not on ITrapPacket, so with ClassInterfaceType.None it is reachable through the
        /// TrapPacket class in .NET but not through the COM default interface.
        /// </summary>
        public short SecurityType { get; set; }
    }
}
