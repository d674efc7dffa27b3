using System;
using ValteMex.Administration.Common.AdminService.WCF;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to IInstallationRunnerService; dispose it to close the connection.
    /// </summary>
    public interface IInstallationRunnerServiceProxy : IInstallationRunnerService, IDisposable
    {
    }
}
