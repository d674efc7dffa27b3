/*
 * WCF contract over installation sessions: callers fetch the current or a given session, get or
 * create one by type, read its stage, start or cancel checks, and cancel or deactivate a session
 * or change which servers it includes. No operation is marked one-way, so a caller blocks until
 * each one returns.
 */
using System.ServiceModel;     
using System;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Contract.AdminService.WCF
{
    [ServiceContract]
    public interface IInstallationSessionService
    {
        [OperationContract]
        InstallationSession GetCurrent();

        /// <summary>
        /// Gets <see cref="InstallationSession"/> with the supplied ID or returns <see langword="null"/>,
        /// if a session with such an ID does not exist
        /// </summary>
        /// <param name="sessionId">ID of an installation session</param>
        /// <returns><see cref="InstallationSession"/> with transient properties set.</returns>
        [OperationContract]
        InstallationSession Get(int sessionId);

        [OperationContract]
        [ObsoleteAttribute("Method is obsolete, use GetOrCreate(InstallationSessionType) instead", false)]
        InstallationSession GetOrCreate();

        /// <summary>
        /// WCF needs unique operation names within a contract, so this overload goes on the wire as
        /// GetOrCreateByType, while the parameterless one keeps the name GetOrCreate.
        /// </summary>
        [OperationContract(Name = "GetOrCreateByType")]
        InstallationSession GetOrCreate(InstallationSessionType sessionType);

        [OperationContract]
        InstallationSessionStage GetStage();

        /// <summary>
        /// Only the two declared fault types reach clients as typed FaultException&lt;T&gt;; any
        /// other failure arrives as an untyped fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Exceptions.CustomAggregateException))]
        [FaultContract(typeof(ObjectModel.Exceptions.FailedToGetProductCatalogException))]
        void CheckForUpdates();

        [OperationContract]
        void CheckServerForUpdates(string hostName);

        [OperationContract]
        void StartConnectionCheck();

        [OperationContract]
        void StartPreflightCheck();

        [OperationContract]
        void CancelPreflightCheck();

        /// <summary>
        /// Cancel, deactivate, exclude and include each return a bool that the caller has to check,
        /// and none of them declares a fault type.
        /// </summary>
        [OperationContract]
        bool CancelSession();

        [OperationContract]
        bool DeactivateSession();

        [OperationContract]
        bool ExcludeServerFromSession(string hostName);

        [OperationContract]
        bool IncludeServerIntoSession(string hostName);
    }
}
