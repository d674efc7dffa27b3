/*
 * Declares a WCF contract that delivers the product catalog, its version, a database copy and
 * installer metadata. The stream operation takes a nonce and a byte offset, and
 * DisposeProductCatalogStream takes the same nonce, so the stream is identified by that nonce.
 * Typed faults let clients tell catalog failures from main poller connection failures.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.ServiceModel;
using ValteMex.Administration.Contract.Exceptions;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.ProductCatalog.Model;
#nullable enable
namespace ValteMex.Administration.Common.WCF
{
    [ServiceContract]
    public interface IProductCatalogProviderService
    {
        [Obsolete("use GetProductCatalogStream")]
        [OperationContract, FaultContract(typeof(FailedToGetProductCatalogException)), FaultContract(typeof(MainPollerConnectionFailedException))]
        string GetProductCatalogJson();

        [OperationContract, FaultContract(typeof(FailedToGetProductCatalogException)), FaultContract(typeof(MainPollerConnectionFailedException))]
        ProductCatalogVersion GetProductCatalogVersion();

        [OperationContract, FaultContract(typeof(InvalidOperationException)), FaultContract(typeof(MainPollerConnectionFailedException))]
        ProductCatalogModel GetProductCatalogFromDb();

        [OperationContract, FaultContract(typeof(CannotGetInstallerMetadataException))]
        InstallerMetadataDto GetInstallerMetadata();

        [OperationContract, FaultContract(typeof(StreamNonceNotFoundException)), FaultContract(typeof(FailedToGetProductCatalogException)), FaultContract(typeof(MainPollerConnectionFailedException))]
        Stream GetProductCatalogStream(bool gzip, string nonce, long offset);

        /// <summary>
        /// IsOneWay means the client sends the call without waiting for a reply, so it receives no
        /// result and no fault from disposal.
        /// </summary>
        [OperationContract(IsOneWay=true)]
        void DisposeProductCatalogStream(string nonce);
    }
}
