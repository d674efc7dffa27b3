/*
 * Runs of spaces whose lengths set the fixed column widths that SyslogMessage pads address, port
 * and millisecond fields to.
 */
namespace ValteMex.SyslogServer.Engine
{
    struct PlaceHolders
    {
        internal const string Ip = "               ";
        internal const string IpV6 = "                                       ";
        internal const string MilliSeconds = "   ";
        internal const string Port = "     ";
    }
}
