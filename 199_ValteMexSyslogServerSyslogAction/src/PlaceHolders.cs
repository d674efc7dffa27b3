/*
 * Space-only strings whose lengths, not their contents, set the column widths that
 * GetProcessedMessageText right-aligns and truncates fields to: 3 for milliseconds and 5 for
 * ports.
 */
namespace ValteMex.SyslogServer.SyslogAction
{
    internal struct PlaceHolders
    {
        internal const string Ip = "               ";
        internal const string IpV6 = "                                       ";
        internal const string MilliSeconds = "   ";
        internal const string Port = "     ";
    }
}
