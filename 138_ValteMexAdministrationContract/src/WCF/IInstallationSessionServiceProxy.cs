using System;
using ValteMex.Administration.Contract.AdminService.WCF;

namespace ValteMex.Administration.Contract.WCF
{
    /// <summary>
    /// Client channel to IInstallationSessionService; dispose it to close the connection.
    /// </summary>
    public interface IInstallationSessionServiceProxy : IInstallationSessionService, IDisposable
    {
    }
}
