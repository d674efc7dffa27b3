using System;
using System.Data;
using System.Data.Common;
using System.ServiceModel;
using ValteMex.InformationService.Contract2;

namespace ValteMex.InformationService.InformationServiceClient
{
    /// <summary>
    /// A connection to the information service through an InfoServiceProxy. A connection that owns
    /// its proxy (made from an endpoint, or handed one with ownsProxy) closes it when closed;
    /// otherwise the proxy's owner does.
    /// </summary>
    public class InformationServiceConnection : DbConnection
    {
        private readonly bool ownsProxy;
        private ConnectionState state = ConnectionState.Closed;

        public InformationServiceConnection(InfoServiceProxy proxy)
            : this(proxy, false)
        {
        }

        public InformationServiceConnection(InfoServiceProxy proxy, bool ownsProxy)
        {
            Proxy = proxy ?? throw new ArgumentNullException(nameof(proxy));
            this.ownsProxy = ownsProxy;
        }

        public InformationServiceConnection(string endpointConfiguration, string remoteAddress)
            : this(new InfoServiceProxy(endpointConfiguration, remoteAddress), true)
        {
        }

        public InformationServiceConnection(string endpointConfiguration, string remoteAddress, ServiceCredentials credentials)
            : this(new InfoServiceProxy(endpointConfiguration, remoteAddress, credentials), true)
        {
        }

        public InfoServiceProxy Proxy { get; }

        public override string ConnectionString { get; set; } = string.Empty;

        public override string Database => string.Empty;

        public override string DataSource => string.Empty;

        public override string ServerVersion => "3.0";

        public override ConnectionState State => state;

        public override void Open()
        {
            if (state == ConnectionState.Open)
                return;
            if (Proxy.ClientChannel == null || Proxy.ClientChannel.State != CommunicationState.Opened)
                Proxy.Open();
            state = ConnectionState.Open;
        }

        public override void Close()
        {
            if (ownsProxy && state == ConnectionState.Open)
                Proxy.Close();
            state = ConnectionState.Closed;
        }

        public new InformationServiceCommand CreateCommand()
        {
            return new InformationServiceCommand(string.Empty, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException("The information service has no transactions.");
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("The information service has no databases.");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
                if (ownsProxy)
                    Proxy.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
