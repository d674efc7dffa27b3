/*
 * Names two failure categories: SslProtocolDisabledOnClient, and Other for any failure not
 * matching it.
 */
using System.Data.SqlClient;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using ValteMex.Logging;

namespace ValteMex.Orion.ActiveDiagnostics.Core.Helpers
{
    public enum TdsHelperExceptionReason
    {
        SslProtocolDisabledOnClient,
        Other
    }
}
