/*
 * Declares a WCF contract for update state: the state for given package references, the main CU
 * install-and-update state with or without parameters, an async product selection that returns
 * such a state, and applicable updates and evaluations. SetMainPollerProductsAsTargetProducts is
 * the one void call that returns nothing.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.WCF
{
    [ServiceContract]
    public interface IUpdateStateService
    {
        [OperationContract]
        void SetMainPollerProductsAsTargetProducts();

        /// <summary>
        /// This is the only operation here that declares faults, for catalog failure and for main
        /// poller connection failure.
        /// </summary>
        [OperationContract, FaultContract(typeof(FailedToGetProductCatalogException)), FaultContract(typeof(MainPollerConnectionFailedException))]
        UpdateStateResponse GetUpdateState(IEnumerable<PackageReference> packages);

        [OperationContract]
        InstallAndUpdateState GetMainCuInstallAndUpdateState();

        [OperationContract]
        InstallAndUpdateState GetMainCuInstallAndUpdateStateWithParameters(InstallAndUpdateStateParameters installAndUpdateStateParameters);

        /// <summary>
        /// Returns a Task, so clients can await the selection and receive the resulting
        /// InstallAndUpdateState.
        /// </summary>
        [OperationContract]
        Task<InstallAndUpdateState> SelectProductInCuAsync(CuSelectionStateRequest cuSelectionStateRequest);

        [OperationContract]
        ApplicableUpdatesAndEvaluations GetApplicableUpdatesAndEvalutaions();
    }
}
