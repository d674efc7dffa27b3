/*
 * Declares three enumerations with explicit integer values: object status codes, report output
 * formats and toolset application choices.
 */
namespace ValteMex.Orion.Core.Web
{
    #region Object Status
    public enum ObjectStatus
    {
        Unknown = 0,
        Up = 1,
        Down = 2,
        Warning = 3,
        Shutdown = 4,
        Testing = 5,
        Dormant = 6,
        NotPresent = 7,
        LowerLayerDown = 8,
        Unmanaged = 9,
        Unplugged = 10,
        External = 11,
        Unreachable = 12,
        /// <summary>
        /// Status values run from 0 to 12 and then jump to 14, so 13 has no name and casting 13 to
        /// this type gives an unnamed value.
        /// </summary>
        Critical = 14
    }
    #endregion

    #region ReportFormat
    public enum ReportFormat
    {
        HTML=0,
        XLS=1,
        CSV=2,
        XML =3,
        Text=4
    }
    #endregion

    #region SWToolsetApp
    public enum SWToolsetApp 
    {
        BandwidthGauge = 0,
        Ping = 1,
        Traceroute = 2,
        RemoteDesktop = 3,
        Telnet = 4,
        WebBrowser = 5
     }
    #endregion
}
