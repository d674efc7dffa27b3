using System;
using System.ServiceModel;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to IProductCatalogProviderService; dispose it to close the connection.
    /// </summary>
    public interface IProductCatalogProviderServiceProxy : IProductCatalogProviderService, ICommunicationObject, IDisposable
    {
    }
}
