/*
 * Declares a factory for client proxies to the administration WCF services, with one creation
 * method for each proxy interface. Methods that take remoteMachine let the caller choose the
 * target host, while the others take no host argument. The factory methods expose no shared state
 * and can be called in any order; how long each proxy lives is decided by the returned proxy
 * types, not here.
 */
namespace ValteMex.Administration.Common.WCF
{
    public interface ISwAdminInternalProxyFactoryWrapper
    {
        IFileTransferServiceProxy CreateInstallerFileTransferServiceProxy();
        IOrionSettingsServiceProxy CreateOrionSettingsServiceProxy();
        ILicenseServiceProxy CreateLicenseServiceProxy();
        IDatabaseCredentialsServiceProxy CreateDatabaseCredentialsServiceProxy();
        IConnectivityServiceProxy CreateConnectivityServiceProxy();
        /// <summary>
        /// The remoteMachine string is the only input, so each call chooses its own target machine,
        /// and two calls may address different hosts.
        /// </summary>
        IUpdateStateServiceProxy CreateUpdateStateServiceProxy(string remoteMachine);
        IDownloadStatusReportServiceProxy CreateDownloadStatusReportServiceProxy();
        IPreflightCheckStatusReportServiceProxy CreatePreflightCheckStatusReportServiceProxy();
        IInstallationStatusReportServiceProxy CreateInstallationStatusReportServiceProxy();
        IConfigurationServiceProxy CreateConfigurationServiceProxy(string remoteMachine);
        IInstallationRunnerServiceProxy CreateInstallationRunnerServiceProxy(string remoteMachine);
        IPreflightCheckServiceProxy CreatePreflightCheckServiceProxy(string remoteMachine);
        IActiveDiagnosticProviderServiceProxy CreateActiveDiagnosticsFileProviderServiceProxy(string remoteMachine);
        IDownloadServiceProxy CreateDownloadServiceProxy(string remoteMachine);
        IDownloadControlServiceProxy CreateDownloadControlServiceProxy();
        IProductCatalogProviderServiceProxy CreateProductCatalogProviderServiceProxy();
        /// <summary>
        /// remoteMachine defaults to null, so callers may omit it; what a null host means is left
        /// to the implementing class.
        /// </summary>
        IInstalledProductsProviderServiceProxy CreateInstalledProductsProviderServiceProxy(string remoteMachine = null);
        IEvaluationInformationServiceProxy CreateEvaluationInformationServiceProxy();
        IUpgradeTerminationServiceProxy CreateUpgradeTerminationServiceProxy(string remoteMachine);
        IRemoteServiceManagerServiceProxy CreateRemoteServiceManagerProxy(string remoteMachine);
    }
}
