using System;
using ValteMex.Administration.Common.AdminService.WCF;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to IUpgradeTerminationService; dispose it to close the connection.
    /// </summary>
    public interface IUpgradeTerminationServiceProxy : IUpgradeTerminationService, IDisposable
    {
    }
}
