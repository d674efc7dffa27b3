using System;
using ValteMex.Administration.Common.AdminService.WCF;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to IDatabaseCredentialsService; dispose it to close the connection.
    /// </summary>
    public interface IDatabaseCredentialsServiceProxy : IDatabaseCredentialsService, IDisposable
    {
    }
}
