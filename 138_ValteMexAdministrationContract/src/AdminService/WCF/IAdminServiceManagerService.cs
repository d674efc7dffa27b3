/*
 * Declares the WCF contract of an admin service manager: an echo call, a stream holding an MSI
 * package, and calls that trigger a Swa update or report on it and on the configuration wizard.
 */
using System.IO;
using System.ServiceModel;

namespace ValteMex.Administration.Contract.AdminService.WCF
{
    [ServiceContract]
    public interface IAdminServiceManagerService
    {
        [OperationContract]
        string Echo(string data);

        /// <summary>
        /// The caller receives a Stream and should dispose of it once it has been read.
        /// </summary>
        [OperationContract]
        Stream GetMsiPackageStream();

        [OperationContract]
        void TryForceSwaUpdate();

        [OperationContract]
        bool IsSwaUpdateRunning();

        [OperationContract]
        bool IsSwaUpToDate();

        [OperationContract]
        bool IsConfigurationWizardCompleted();

        [OperationContract]
        string GetSwaUpdateStatus();
    }
}
