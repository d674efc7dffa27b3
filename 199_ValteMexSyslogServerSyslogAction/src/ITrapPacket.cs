/*
 * Dual COM interface describing one SNMP trap: version, addressing, community and trap
 * identifiers, plus object IDs, values and types held in three indexable arrays.
 */
using System.Runtime.InteropServices;

namespace ValteMex.SyslogServer.SyslogAction
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("347572CA-A8C3-4FB4-BDE6-D883639FA3BF")]
    public interface ITrapPacket
    {
        short SNMPVersion { get; set; }
        object UpTime { get; set; }
        int localPort { get; set; }
        int RequestID { get; set; }
        string LocalHost { get; set; }
        string LocalEngineId { get; set; }
        string Community { get; set; }
        string TrapOID { get; set; }
        string TrapEnterprise { get; set; }
        string AgentAddress { get; set; }

        /// <summary>
        /// ObjectCount is stored separately and is not derived from the arrays' contents.
        /// </summary>
        int ObjectCount { get; set; }

        /// <summary>
        /// Getter only, so clients fill the array through its Set method rather than replacing it.
        /// </summary>
        StringArray ObjectId { get; }

        StringArray ObjectValue { get; }

        ShortIntArray ObjectType { get; }

        string SpecificTrap { get; set; }
        string GenericTrap { get; set; }
        string ObjectSet { get; set; }
        string TrapUser { get; set; }
    }
}
