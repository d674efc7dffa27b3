/*
 * Declares read access to saved installation recovery data: whether data is present, whether
 * recovery should run, and the stored session, product, role, workflow and variable values.
 * SetUserChoice records whether the user chose recovery. GetProductPath takes the available
 * product models from the caller and returns a product array.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Recovery
{
    public interface IRecoveryDataProvider
    {
        bool IsDataPresent();
        bool ShouldPerformRecovery();
        ProductModel[] GetProductPath(IReadOnlyCollection<ProductModel> models);
        string GetOipSessionId();
        string GetProductsLocale();
        string GetMainPollerHostName();
        InstallationWorkflow GetWorkflowType();
        ServerRole GetServerRole();
        List<SelectedProduct> GetSelectedProducts();
        IDictionary<string, string> GetInstallerVariables();
        void SetUserChoice(bool doRecovery);
        InstallChainItem[] GetUnInstallPath();
    }
}
