/*
 * Implements the persistent notification service by opening one WCF channel over net.tcp, with
 * transport security and a client certificate. Every subscription method forwards its arguments
 * unchanged to that channel. Dispose closes the channel factory, and with it the channel it
 * created. If closing times out or fails in communication, the factory is aborted instead.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common
{
    [Obsolete("Subscriptions can be managed using regular queries and CRUD operations on System.Subscription.")]
    public class PersistentNotificationServiceProxy : IPersistentNotificationService
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Kept so Dispose can close or abort the factory that owns the channel.
        /// </summary>
        private readonly ChannelFactory<IPersistentNotificationService> channelFactory;

        /// <summary>
        /// Created once in the constructor and shared by every forwarding call.
        /// </summary>
        private readonly IPersistentNotificationService notificationService;

        public PersistentNotificationServiceProxy(Uri address, X509Certificate2 clientCertificate)
        {
            if (address == null)
                throw new ArgumentNullException("address");

            // Transport security with certificate credentials requires clientCertificate to be
            // usable by the factory.
            var binding = new NetTcpBinding(SecurityMode.Transport);
            binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Certificate;

            var remoteIdentity = EndpointIdentity.CreateX509CertificateIdentity(clientCertificate);
            channelFactory = new ChannelFactory<IPersistentNotificationService>(binding,
                                                                                new EndpointAddress(address,
                                                                                                    remoteIdentity));
            channelFactory.Credentials.ClientCertificate.Certificate = clientCertificate;
            channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.None;
                

            log.DebugFormat("ChannelFactory created - {0}", address.ToString());

            notificationService = channelFactory.CreateChannel();
        }

        /// <summary>
        /// Close waits for a graceful shutdown and can throw; Abort tears down at once. Exceptions
        /// other than timeout and communication failures propagate.
        /// </summary>
        public void Dispose()
        {
            try
            {
                channelFactory.Close();
            }
            catch (TimeoutException)
            {
                channelFactory.Abort();
            }
            catch (CommunicationException)
            {
                channelFactory.Abort();
            }
        }

        /// <summary>
        /// Faults from the remote service surface as exceptions from the channel call.
        /// </summary>
        public string Subscribe(string query, string subscriberEndpoint, string description, params string[] tags)
        {
            return notificationService.Subscribe(query, subscriberEndpoint, description, tags);
        }

        public void Unsubscribe(string subscriptionId)
        {
            notificationService.Unsubscribe(subscriptionId);
        }

        public List<Subscription> GetSubscriptions()
        {
            return notificationService.GetSubscriptions();
        }

        public List<Subscription> GetSubscriptionsByDescription(string description, bool exactMatch)
        {
            return notificationService.GetSubscriptionsByDescription(description, exactMatch);
        }

        public List<Subscription> GetSubscriptionsByTag(string tag)
        {
            return notificationService.GetSubscriptionsByTag(tag);
        }
    }
}
