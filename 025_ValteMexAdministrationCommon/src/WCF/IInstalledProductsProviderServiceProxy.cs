using System;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to IInstalledProductsProviderService; dispose it to close the connection.
    /// </summary>
    public interface IInstalledProductsProviderServiceProxy : IInstalledProductsProviderService, IDisposable
    {
    }
}
