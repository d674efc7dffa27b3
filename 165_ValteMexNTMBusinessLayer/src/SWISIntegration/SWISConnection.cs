/*
 * Opens an authenticated net.tcp session to the information service and keeps two channels open:
 * Context, a proxy used for verbs and typed queries, and Connection, used for text queries. The
 * constructor turns the login into credentials, picks the endpoint name and path that fit the kind
 * of credential, and opens both channels with retries. For Windows and user-name logins, an
 * EndpointNotFoundException leads to a second try against an older endpoint. A test query then
 * proves the session works, and any failure there is reported as MessageSecurityException. Later
 * callers reach the channels through GetConnection and GetQuerryConnection, which reopen them when
 * needed.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Security;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Logging;
using ValteMex.NTM.Common.Helpers;

namespace ValteMex.NTM.BusinessLayer.SWISIntegration
{
    public class SWISConnection : IDisposable
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Set once from the login; the type of credential decides which binding and path are used.
        /// </summary>
        private readonly ServiceCredentials credentials;
        /// <summary>
        /// Client endpoint configuration name actually in use, either the v3 name or the older
        /// fallback.
        /// </summary>
        private readonly string endPointName;
        private readonly string informationServiceEndPoint;
        /// <summary>
        /// Address actually in use; it changes to the older path when the fallback is taken.
        /// </summary>
        private readonly string remoteServerUri;

        private InformationServiceConnection Connection { get; set; }
        private InformationServiceContext Context { get; set; }

        public SWISConnection(string login, string password, string remoteServerAddress)
        {
            if (string.IsNullOrEmpty(login))
            {
                throw new ArgumentNullException("login");
            }

            if (string.IsNullOrEmpty(remoteServerAddress))
            {
                throw new ArgumentNullException("remoteServerAddress");
            }

            // Each setting falls back to its default when not configured; the port defaults to
            // 17777.
            var remoteServerPort = ConfigReader.ReadConfiguration("InformationServiceOrionPort", s => s, "17777");
            var informationServiceV3OrionPostfix = ConfigReader.ReadConfiguration("InformationServiceV3OrionPostfix", s => s, "ValteMex/InformationService/v3/Orion/ssl");

            var remoteServerUriFormat = ConfigReader.ReadConfiguration("InformationServiceUriFormat", s => s, "net.tcp://{0}:{1}/{2}");

            credentials = UsernameHelper.GetCredentials(login, password);

            // Left empty for certificate credentials, which means there is no fallback endpoint.
            var informationServiceV2OrionPostfix = string.Empty;
            var oldEndPointName = string.Empty;
            if (credentials is WindowsCredential)
            {
                informationServiceEndPoint = "OrionAdTcpBinding_InformationServicev3";
                informationServiceV3OrionPostfix = "ValteMex/InformationService/v3/Orion/ad";
                oldEndPointName = "OrionAdTcpBinding_InformationServicev2";
                informationServiceV2OrionPostfix = "ValteMex/InformationService/Orion/ad";
            }
            else if (credentials is CertificateCredential)
            {
                informationServiceEndPoint = "OrionCertificateTcpBinding_InformationServicev3";
                informationServiceV3OrionPostfix = "ValteMex/InformationService/v3/Orion/certificate";
            }
            else
            {
                informationServiceEndPoint = "OrionTcpBinding_InformationServicev3";
                oldEndPointName = "OrionTcpBinding_InformationServicev2";
                informationServiceV2OrionPostfix = "ValteMex/InformationService/Orion/ssl";
            }

            remoteServerUri = string.Format(remoteServerUriFormat, remoteServerAddress, remoteServerPort, informationServiceV3OrionPostfix);

            try
            {
                endPointName = informationServiceEndPoint;
                StartSWISConnection();
            }
            catch (EndpointNotFoundException)
            {
                // With no older endpoint, as for certificates, the original exception propagates.
                if (string.IsNullOrEmpty(oldEndPointName))
                {
                    throw;
                }

                remoteServerUri = string.Format(remoteServerUriFormat, remoteServerAddress, remoteServerPort, informationServiceV2OrionPostfix);
                endPointName = oldEndPointName;

                StartSWISConnection();
            }

            // ExecuteQuery returns null when the query connection is missing or filling fails;
            // ret.Rows then throws, and the catch below turns that into MessageSecurityException
            // too.
            try
            {
                var swisQuries = new SWISQueries(this);
                var ret = swisQuries.ExecuteQuery("SELECT TOP 1 1 as a FROM Metadata.Entity");
                if (ret.Rows.Count == 0)
                {
                    throw new MessageSecurityException();
                }
            }
            catch (Exception ex)
            {
                // The real cause is only logged at debug level; callers see only
                // MessageSecurityException.
                Log.DebugFormat("ExecuteQuery exception during openning connection ({0})", ex.Message);
                throw new MessageSecurityException();
            }
        }

        /// <summary>
        /// Can return null, because CheckQueryConnection logs creation failures instead of
        /// throwing.
        /// </summary>
        public InformationServiceConnection GetQuerryConnection()
        {
            CheckQueryConnection(false);

            return Connection;
        }

        /// <summary>
        /// Rebuilds Context when its channel is not Opened, so the returned proxy is open or an
        /// exception is thrown.
        /// </summary>
        public InformationServiceContext GetConnection()
        {
            CheckConnection(false);

            return Context;
        }

        public CommunicationState ConnectionState
        {
            get
            {
                // A missing context, proxy or channel counts as Closed.
                if (Context == null || Context.Proxy == null || Context.Proxy.ClientChannel == null)
                {
                    return CommunicationState.Closed;
                }
                return Context.Proxy.ClientChannel.State;
            }
        }

        public void Dispose()
        {
            if (Connection != null)
            {
                Connection.Dispose();
                Connection = null;
            }

            // The proxy is closed but Context stays assigned, so ConnectionState then reports that
            // closed channel's state.
            if (Context != null)
            {
                var proxy = Context.Proxy;
                if (proxy != null)
                {
                    proxy.Close();
                }
            }
        }

        /// <summary>
        /// Up to three attempts. After each CommunicationException except the last, it sleeps
        /// TimeBetweenSWISConnectionTests milliseconds (5000 by default), and the last failure is
        /// rethrown.
        /// </summary>
        private void StartSWISConnection()
        {
            var connectionOpened = false;
            var retryCount = 3;
            while (!connectionOpened && retryCount > 0)
            {
                retryCount--;

                try
                {
                    CheckConnection(false);
                    // Forcing gives each attempt a fresh query connection.
                    CheckQueryConnection(true);
                    connectionOpened = true;
                }
                catch (CommunicationException)
                {
                    connectionOpened = false;
                    if (retryCount <= 0)
                    {
                        throw;
                    }
                    System.Threading.Thread.Sleep(ConfigReader.ReadConfiguration("TimeBetweenSWISConnectionTests", int.Parse, 5000));
                }
            }
        }

        public void CheckQueryConnection(bool force)
        {
            // force throws away an existing query connection so a new one is built below.
            if (force && Connection != null)
            {
                Connection.Dispose();
                Connection = null;
            }

            if (Connection == null)
            {
                try
                {
                    Connection = credentials != null ? new InformationServiceConnection(endPointName, remoteServerUri, credentials) : new InformationServiceConnection(endPointName, remoteServerUri);
                }
                catch (Exception ex)
                {
                    // A failed creation leaves Connection null rather than throwing.
                    Log.DebugFormat("CheckSwisConnection exception during openning connection ({0})", ex.Message);
                }
            }
        }

        public void CheckConnection(bool force)
        {
            // Rebuilds when the channel is not Opened, for example Faulted or Closed, or whenever
            // force is set.
            if (Context == null || Context.Proxy == null || Context.Proxy.ClientChannel == null ||
                Context.Proxy.ClientChannel.State != CommunicationState.Opened || force)
            {
                // The old context is disposed only if its channel is not already Closed, and
                // disposal errors are logged so the rebuild goes on.
                if (Context != null && Context.Proxy != null && Context.Proxy.ClientChannel != null &&
                    Context.Proxy.ClientChannel.State != CommunicationState.Closed)
                {
                    try
                    {
                        Context.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Log.DebugFormat("CheckConnection exception during disposing context ({0})", ex.Message);
                    }
                }

                // Creating or opening the new context is not guarded, so its exceptions reach the
                // caller; StartSWISConnection relies on that to retry.
                Context = credentials != null ? new InformationServiceContext(endPointName, remoteServerUri, credentials) : new InformationServiceContext(endPointName, remoteServerUri);
                if (Context.Proxy.ClientChannel.State != CommunicationState.Opened)
                {
                    Context.Proxy.Open();
                }
            }
        }
    }
}
