/*
 * Hosts an in-process WCF endpoint that receives pub/sub indications and registers a matching
 * subscription with the information service. Start builds a net.tcp address from host and
 * endpoint, and opens a ServiceHost on this single instance. The binding comes from the assembly's
 * own config file, or a default when that fails. Start then calls Subscribe, which deletes earlier
 * subscriptions with the same description and creates one pointing at that address. The
 * OnIndication overloads forward incoming calls to the callbacks set through RegisterCallback,
 * adding the stored idTrackBack. Stop only closes the host.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Configuration;
using System.Xml;
using System.ServiceModel.Configuration;
using System.Collections.Generic;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.InformationService.InformationServiceClient;
using System.Data;
using ValteMex.Logging;
using System.Linq;
using System.Reflection;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Single instance mode is required because Start passes this object itself to ServiceHost,
    /// which WCF only accepts in this mode; every incoming call therefore runs on this same object
    /// and reads the same callback fields.
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.Single
    )]
    public class NotificationSubscriber : INotificationSubscriber, IBulkNotificationSubscriber
    {
        static protected Log log = new Log(typeof(NotificationSubscriber));

        /// <summary>
        /// Address returned by proxy.Create for the subscription made in Subscribe; null until
        /// Start has run Subscribe successfully.
        /// </summary>
        protected string uri;

        protected ServiceHost notificationHost;
        /// <summary>
        /// Set by Start just before Subscribe reads it as the EndpointAddress property, so
        /// Subscribe depends on Start having run first.
        /// </summary>
        protected string endpointUri;

        /// <summary>
        /// Plain fields replaced by RegisterCallback without locking; while OnIndicationCallback is
        /// null, single and per-item indications are dropped.
        /// </summary>
        protected OnIndication OnIndicationCallback;
        protected OnBulkIndication OnBulkIndicationCallback;

        protected string host;

        protected string endpoint;

        protected string query;

        /// <summary>
        /// Passed unchanged as the last argument of every OnIndicationCallback call made by this
        /// instance.
        /// </summary>
        protected Guid? idTrackBack;

        /// <summary>
        /// A value of 1 exposes INotificationSubscriber and sends no Version property; any other
        /// value exposes IBulkNotificationSubscriber and sends Version with the subscription.
        /// </summary>
        protected int version;

        /// <summary>
        /// Only stores the arguments; nothing is opened or subscribed until Start.
        /// </summary>
        public NotificationSubscriber(string host, string endpoint, string query, int version = 1, Guid? idTrackBack = null)
        {
            this.host = host;
            this.endpoint = endpoint;
            this.query = query;
            this.idTrackBack = idTrackBack;
            this.version = version;
        }

        /// <summary>
        /// Reads the file named after the executing assembly's path plus ".config" (Lib.dll gives
        /// Lib.dll.config), not the process config, and uses the first configured entry of the
        /// tcpPipeBinding collection. A null section group or a missing collection, or any
        /// exception, ends in GetDefaultBinding.
        /// </summary>
        protected static Binding GetNotificationHostBinding()
        {
            try
            {
                ExeConfigurationFileMap map = new ExeConfigurationFileMap();

                string configFile = string.Format("{0}.config", Assembly.GetExecutingAssembly().Location);
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Reading config from {0}.", configFile);
                }
                map.ExeConfigFilename = configFile;
                System.Configuration.Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);

                ServiceModelSectionGroup section = ServiceModelSectionGroup.GetSectionGroup(config);

                BindingCollectionElement cfgBindCol = null;
                try
                {
                    if (section != null)
                        cfgBindCol = section.Bindings["tcpPipeBinding"];
                }
                catch (NullReferenceException)
                {
                    log.InfoFormat("tcpPipeBinding not found in {0}. Using default configuration.", map.ExeConfigFilename);
                    return GetDefaultBinding();
                }

                if (cfgBindCol != null)
                {
                    // Only the first named configuration is applied; an empty collection throws
                    // here, and the outer handler logs a warning and returns the default binding.
                    IBindingConfigurationElement cfgBind = cfgBindCol.ConfiguredBindings[0];
                    NetTcpBinding b = new NetTcpBinding();
                    cfgBind.ApplyConfiguration(b);
                    return b;
                }
            }
            catch(Exception e)
            {
                log.Warn("Unable to load auditing subsriber configuration. Using default configuration.", e);
            }

            return GetDefaultBinding();
        }

        /// <summary>
        /// Sizes and reader quotas are raised to int.MaxValue so large messages are not rejected
        /// for size, and the send timeout is five minutes.
        /// </summary>
        protected static Binding GetDefaultBinding()
        {
            XmlDictionaryReaderQuotas quotas = new XmlDictionaryReaderQuotas
            {
                MaxArrayLength = int.MaxValue,
                MaxStringContentLength = int.MaxValue,
            };
            // PortSharingEnabled needs to be enabled in order to establish multiple connections to the same
            //  pipe (for pubsub in the same process)
            return new NetTcpBinding
            {
                PortSharingEnabled = true,
                MaxBufferSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                ReaderQuotas = quotas,
                SendTimeout = new TimeSpan(0, 0, 5, 0),
            };
        }

        /// <summary>
        /// Uses two connections: a certificate proxy to host for deletes and the create, and a
        /// system connection to the main host for the lookup. Deleting every subscription whose
        /// description equals endpoint first means a restart with the same endpoint name replaces
        /// the old subscription instead of adding another. Exceptions propagate to the caller of
        /// Start.
        /// </summary>
        protected bool Subscribe()
        {
            using (InfoServiceProxy proxy = InformationServiceConnectionProvider.CreateProxyForCertificateV3(host))
            {
                // clear out old subscriptions with matching descriptions
                using (var systemConn = InformationServiceConnectionProvider.CreateSystemConnectionToMainHostV3())
                using (var cmd = new InformationServiceCommand("SELECT Uri FROM System.Subscription WHERE description = @description", systemConn))
                {
                    cmd.Parameters.AddWithValue("description", endpoint);
                    var ds = new InformationServiceDataAdapter(cmd);
                    DataTable table = new DataTable();
                    ds.Fill(table);
                    // Column 0 is the selected Uri; each match is deleted through the host proxy,
                    // not through the system connection.
                    foreach (string subscriptionUri in table.Rows.Cast<DataRow>().Select(row => row[0].ToString()))
                    {
                        proxy.Delete(subscriptionUri);
                    }
                }

                PropertyBag c = new PropertyBag
                {
                    { "Query", query },
                    { "EndpointAddress", endpointUri },
                    { "Description", endpoint }
                };

                // Version is only sent for non-1 values, matching the contract that Start chose
                // for the endpoint.
                if (version != 1)
                {
                    c.Add("Version", version);
                }

                uri = proxy.Create("System.Subscription", c); 
            }

            return true;
        }

        public void RegisterCallback(OnIndication callback)
        {
            OnIndicationCallback = callback;
        }

        public void RegisterCallback(OnBulkIndication callback)
        {
            OnBulkIndicationCallback = callback;
        }

        /// <summary>
        /// Single-indication contract call: the raw parts are wrapped into an Indication and
        /// forwarded with a null bulk id.
        /// </summary>
        public void OnIndication(string subscriptionId, string indicationType, PropertyBag indicationProperties, PropertyBag sourceInstanceProperties)
        {
            if (OnIndicationCallback == null)
            {
                return;
            }

            Indication indication = new Indication()
            {
                IndicationType = indicationType,
                IndicationProperties = indicationProperties,
                SourceInstanceProperties = sourceInstanceProperties,
            };
            OnIndicationCallback(subscriptionId, indication, null, idTrackBack);
        }

        /// <summary>
        /// The caller's idBulk, null by default, is passed through unchanged.
        /// </summary>
        public void OnIndication(string subscriptionId, Indication indication, Guid? idBulk = null)
        {
            if (OnIndicationCallback == null)
            {
                return;
            }

            OnIndicationCallback(subscriptionId, indication, idBulk, idTrackBack);
        }

        /// <summary>
        /// Each batch gets one new Guid. The bulk callback first receives the count, then every
        /// item is forwarded in list order with that same Guid. For a list of 3, the bulk callback
        /// gets count 3, followed by three OnIndicationCallback calls sharing one id.
        /// </summary>
        public void OnIndication(string subscriptionId, List<Indication> indications)
        {
            Guid id = Guid.NewGuid();
            if (OnBulkIndicationCallback != null)
            {
                OnBulkIndicationCallback(subscriptionId, indications.Count, id);
            }

            if (OnIndicationCallback == null)
            {
                return;
            }

            foreach (Indication indication in indications)
            {
                OnIndicationCallback(subscriptionId, indication, id, idTrackBack);
            }
        }

        public bool Start()
        {
            notificationHost = new ServiceHost(this);
            endpointUri = string.Format("net.tcp://{0}:17777/{1}", host, endpoint);
            notificationHost.AddServiceEndpoint((version == 1) ? typeof(INotificationSubscriber) : typeof(IBulkNotificationSubscriber), GetNotificationHostBinding(), endpointUri);
            notificationHost.Open();
            return Subscribe();
        }

        /// <summary>
        /// Clearing the field makes repeated calls return early.
        /// </summary>
        public void Stop()
        {
            if (notificationHost == null)
            {
                return;
            }
            notificationHost.Close();
            notificationHost = null;
        }
    }
}
