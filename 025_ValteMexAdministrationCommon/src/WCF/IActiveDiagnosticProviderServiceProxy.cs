using System;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to IActiveDiagnosticProviderService; dispose it to close the connection.
    /// </summary>
    public interface IActiveDiagnosticProviderServiceProxy : IActiveDiagnosticProviderService, IDisposable
    {
    }
}
