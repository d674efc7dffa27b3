using System;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to ILicenseService; dispose it to close the connection.
    /// </summary>
    public interface ILicenseServiceProxy : ILicenseService, IDisposable
    {
    }
}
