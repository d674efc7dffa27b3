/*
 * Wraps a WCF client to the NTA business layer service over net.tcp and forwards each contract
 * call to its channel. The constructor builds the endpoint from server and port, sets user-name
 * credentials and a custom service certificate validator, then opens the channel factory before
 * any call is made. The two collector-service calls go through PerformRemoteAction, which logs
 * communication failures and rethrows them. The other calls pass straight through with no logging.
 */
using System;
using System.IdentityModel.Selectors;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Security;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Orion.Channels.Security;
using ValteMex.Orion.Security;

namespace ValteMex.Netflow.Contracts
{
    public class NTABusinessLayerProxy : ClientBase<INTABusinessLayerService>, INTABusinessLayerService, ICollectorServicesDAL
    {
        private static readonly Log _log = new Log();

        public NTABusinessLayerProxy() : this("localhost", 17777)
        {
        }

        /// <summary>
        /// Binding settings come from the configuration entry named "NTA.WindowsClientOverTcp";
        /// only host and port vary in the endpoint.
        /// </summary>
        public NTABusinessLayerProxy(string server, int port) : base(new NetTcpBinding("NTA.WindowsClientOverTcp"),
                                                                     new EndpointAddress(
                                                                         string.Format(
                                                                             "net.tcp://{0}:{1}/orion/nta/BusinessLayerService",
                                                                             server, port)))
        {
            // authentication configuration
            ChannelFactory.Credentials.UserName.UserName = server;
            // The user name is the server string itself, and the password is looked up by that
            // same string.
            ChannelFactory.Credentials.UserName.Password = MessageUtilities.GetPassword(server);

            // Custom mode makes WCF use the validator assigned below in place of its built-in
            // certificate checks.
            ChannelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode =
                X509CertificateValidationMode.Custom;
            ChannelFactory.Credentials.ServiceCertificate.Authentication.CustomCertificateValidator =
                new X509CertificateEqualityValidator(new OrionCertificateProvider());

            // Credentials must be set before Open, because a channel factory's settings can't be
            // changed once it is opened.
            ChannelFactory.Open();
        }

        #region INTABusinessLayer Members

        public ILicenseInfo GetLicenseInfo()
        {
            return Channel.GetLicenseInfo();
        }

        public void UpdatedCollectorService(string serverName, string port)
        {
            PerformRemoteAction(() => Channel.UpdatedCollectorService(serverName, port));
        }

        public void DeleteCollectorService(string serverName)
        {
            PerformRemoteAction(() => Channel.DeleteCollectorService(serverName));
        }

        /// <summary>
        /// Only CommunicationException is caught; it is logged with its details and rethrown with a
        /// bare throw, which keeps the original stack trace. Other exceptions pass through without
        /// logging.
        /// </summary>
        private void PerformRemoteAction(Action action)
        {
            try
            {
                action();
            }
            catch (CommunicationException exception)
            {
                _log.ErrorFormat(
                    "Exception thrown during bussinessLayer call (more information can be in NetFlowService log - swdebug.log): {0}",
                    exception);
                throw;
            }
        }

        public void ResetUnknownTrafficNotifications(string accountId)
        {
            Channel.ResetUnknownTrafficNotifications(accountId);
        }

        public bool ApplyApplicationsChanges()
        {
            return Channel.ApplyApplicationsChanges();
        }

        public NetflowNotificationItem[] NetflowNotifications()
        {
            return Channel.NetflowNotifications();
        }

        public FlowsDatabaseInfo GetFlowsDatabaseInfo()
        {
            return Channel.GetFlowsDatabaseInfo();
        }

        #endregion INTABusinessLayer Members
    }
}
