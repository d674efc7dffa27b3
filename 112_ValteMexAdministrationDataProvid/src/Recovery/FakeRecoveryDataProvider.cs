/*
 * Implements the recovery data provider with answers that mean no recovery: both checks return
 * false, the workflow is InstallationWorkflow.None and every other query returns null.
 * SetUserChoice ignores its argument, so later answers never change. Callers must handle null from
 * each getter, including the arrays, list and dictionary, because no empty collections are
 * returned.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Recovery;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders.Recovery
{
    public class FakeRecoveryDataProvider : IRecoveryDataProvider
    {
        public bool IsDataPresent()
        {
            return false;
        }

        public bool ShouldPerformRecovery()
        {
            return false;
        }

        /// <summary>
        /// Returns null whatever models holds, including an empty or null collection.
        /// </summary>
        public ProductModel[] GetProductPath(IReadOnlyCollection<ProductModel> models)
        {
            return null;
        }

        public string GetOipSessionId()
        {
            return null;
        }

        public string GetProductsLocale()
        {
            return null;
        }

        public string GetMainPollerHostName()
        {
            return null;
        }

        public InstallationWorkflow GetWorkflowType()
        {
            return InstallationWorkflow.None;
        }

        public ServerRole GetServerRole()
        {
            return null;
        }

        public List<SelectedProduct> GetSelectedProducts() => null;

        public IDictionary<string, string> GetInstallerVariables()
        {
            return null;
        }

        public void SetUserChoice(bool doRecovery) { }

        public InstallChainItem[] GetUnInstallPath()
        {
            return null;
        }
    }
}
