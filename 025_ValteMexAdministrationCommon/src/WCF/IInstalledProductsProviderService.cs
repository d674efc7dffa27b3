/*
 * Declares a WCF contract that reports installed products and packages as PackageReference arrays,
 * installed feature names and language, and a refresh after installation. The three package
 * queries declare FailedToGetProductCatalogException as a WCF fault, so clients can catch it as a
 * typed FaultException.
 */
using System;
using System.ServiceModel;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.WCF
{
    [ServiceContract]
    public interface IInstalledProductsProviderService
    {
        [OperationContract, FaultContract(typeof(FailedToGetProductCatalogException))]
        PackageReference[] GetInstalledProducts();

        [OperationContract, FaultContract(typeof(FailedToGetProductCatalogException))]
        PackageReference[] GetCurrentlyInstalledPackages(Version clientInstallerVersion);

        [OperationContract, FaultContract(typeof(FailedToGetProductCatalogException))]
        PackageReference[] GetInstalledPackages(Version clientInstallerVersion);

        [OperationContract]
        string[] GetInstalledFeatures();

        [OperationContract]
        string GetInstalledLanguage();

        [OperationContract]
        void RefreshAfterInstallation();
    }
}
