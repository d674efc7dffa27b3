using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Roles.Printer
{
    /// <summary>
    /// Result of the printer role poller: Success when the device answers the printer MIB.
    /// </summary>
    public class PrinterPollerResult : PollerResultBase
    {
    }
}
