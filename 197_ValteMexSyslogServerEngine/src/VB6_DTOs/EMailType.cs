/*
 * COM-visible e-mail body format; HTML is 0 and PlainText is 1 by declaration order.
 */
using System.Runtime.InteropServices;

namespace ValteMex.SyslogServer.Engine.VB6_DTOs
{
    [ComVisible(true)]
    [Guid("4F9D0FDF-2506-4C47-808C-D4D3C4ADC62C")]
    public enum EMailType
    {
        HTML,
        PlainText
    }
}
