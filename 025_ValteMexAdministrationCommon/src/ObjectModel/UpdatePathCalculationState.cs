/*
 * Working state for an update path calculation. It starts with an Ok status, an empty message
 * list, an empty products array, no available installs and no install chain. SetInstallChain is
 * the only way to supply the chain.
 */
using System.Collections.Generic;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// Keeps temporary calculated data about install and update requirements
    /// </summary>
    public class UpdatePathCalculationState
    {
        /// <summary>
        /// The private setter means callers change the contents of this object but cannot replace
        /// it.
        /// </summary>
        public UpdateInformation UpdateInformation { get; private set; }

        /// <summary>
        /// Stays null until SetInstallChain runs, so readers must handle null before then.
        /// </summary>
        public InstallChainModel InstallChainModel { get; private set; }

        public ProductListItem[] ProductsAvailableToInstall { get; set; }

        public UpdatePathCalculationState()
        {
            InstallChainModel = null;
             UpdateInformation = new UpdateInformation
             {
                 Status = UpdateInformationStatus.Ok,
                 UpdateMessages = new List<UpdateMessage>(),
                 Products = new ProductWithUpdatesModel[] { },
             };
            ProductsAvailableToInstall = new ProductListItem[] { };
        }

        public void SetInstallChain(InstallChainModel installChainModel)
        {
            // A null chain is rejected, so once set, InstallChainModel cannot return to null.
            Require.NotNull(installChainModel);

            InstallChainModel = installChainModel;
        }
    }
}
