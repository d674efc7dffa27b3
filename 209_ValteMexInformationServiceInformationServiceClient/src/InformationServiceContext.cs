using System;
using System.IO;
using System.ServiceModel;
using System.Xml;
using System.Xml.Linq;
using ValteMex.InformationService.Contract2;

namespace ValteMex.InformationService.InformationServiceClient
{
    /// <summary>
    /// The proxy that InformationServiceQuery runs its queries through; a context made from an
    /// endpoint owns its proxy and closes it when disposed.
    /// </summary>
    public class InformationServiceContext : IDisposable
    {
        private readonly bool ownsProxy;

        public InformationServiceContext(InfoServiceProxy proxy)
        {
            Proxy = proxy ?? throw new ArgumentNullException(nameof(proxy));
        }

        public InformationServiceContext(string endpointConfiguration, string remoteAddress)
        {
            Proxy = new InfoServiceProxy(endpointConfiguration, remoteAddress);
            ownsProxy = true;
        }

        public InformationServiceContext(string endpointConfiguration, string remoteAddress, ServiceCredentials credentials)
        {
            Proxy = new InfoServiceProxy(endpointConfiguration, remoteAddress, credentials);
            ownsProxy = true;
        }

        public InfoServiceProxy Proxy { get; }

        public void Dispose()
        {
            if (ownsProxy)
                Proxy.Dispose();
        }
    }

    /// <summary>
    /// A SWQL query whose result is read as XML.
    /// </summary>
    public class InformationServiceQuery : IDisposable
    {
        private readonly InformationServiceContext context;
        private readonly string query;
        private readonly PropertyBag parameters;

        public InformationServiceQuery(InformationServiceContext context, string query, PropertyBag parameters)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
            this.query = query;
            this.parameters = parameters ?? new PropertyBag();
        }

        /// <summary>
        /// The reply's queryResult element; the service's result carries no nesting, so it is the
        /// same whether or not a hierarchical result is asked for.
        /// </summary>
        public XmlReader Execute(bool hierarchical)
        {
            XElement result = InformationServiceDataReader.ReadResult(context.Proxy.Query(new QueryXmlRequest(query, parameters)));
            return result.CreateReader();
        }

        public void Dispose()
        {
        }
    }
}
