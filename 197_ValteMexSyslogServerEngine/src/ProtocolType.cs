/*
 * Internal protocol kinds; the explicit values keep each number fixed even if members are
 * reordered.
 */
namespace ValteMex.SyslogServer.Engine
{
    internal enum ProtocolType
    {
        Snmp = 0
        , Tcp = 1
        , Udp = 2
    }
}
