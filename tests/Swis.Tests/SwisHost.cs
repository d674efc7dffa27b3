using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Linq;
using InformationService.Tests;
using ValteMex.Data.Query;
using ValteMex.Data.Query.Engine;
using ValteMex.InformationService.Contract2;

namespace Swis.Tests
{
    /// <summary>
    /// The information service's host part, which is not in the tree: the contract served on
    /// 127.0.0.1 over plain net.tcp, each query answered by the SWQL engine (024) over the
    /// in-memory schema of InformationService.Tests, run as the impersonated user when the call
    /// names one.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    internal sealed class SwisHost : IInformationService, IDisposable
    {
        private readonly ServiceHost host;

        public SwisHost() : this(global::Shared.FreePort.OnLoopback())
        {
        }

        public SwisHost(int port) : this(port, "/ValteMex/InformationService/v3/Orion")
        {
        }

        /// <summary>
        /// Served at the given path, e.g. the certificate endpoint that the pooled clients of
        /// SwisConnectionProxyPool open on InformationServiceConnectionProvider.SwisConnectionPort.
        /// </summary>
        public SwisHost(int port, string path)
        {
            Address = "net.tcp://127.0.0.1:" + port + path;
            host = new ServiceHost(this);
            host.AddServiceEndpoint(typeof(IInformationService), Binding(), Address);
            host.Open();
        }

        public string Address { get; }

        public string LastUser { get; private set; }

        public static Binding Binding() =>
            new CustomBinding(new BinaryMessageEncodingBindingElement(), new TcpTransportBindingElement());

        public Message Query(QueryXmlRequest query)
        {
            MessageHeaders headers = OperationContext.Current.IncomingMessageHeaders;
            int index = headers.FindHeader(InfoServiceProxy.ImpersonateHeaderName, InfoServiceProxy.HeaderNamespace);
            LastUser = index < 0 ? "SYSTEM" : headers.GetHeader<string>(index);

            var context = new QueryExecutionContext(QueryProcessorTests.LoadSchema(), new MemoryCatalog(new MemoryDataProvider()),
                new NoLimitations(), new GenericIdentity(LastUser), "test", query.parameters);
            var federation = new NoFederation();
            QueryExecutionContext.Current = context;
            try
            {
                var result = new XElement("queryResult");
                using (IQueryResultReader reader = new QueryProcessor(federation, federation, federation, federation)
                    .CompileQueryExecutionPlan(query.query, context).GetReader())
                {
                    result.Add(new XElement("template", Enumerable.Range(0, reader.FieldCount).Select(i =>
                        new XElement("column", new XAttribute("name", reader.GetName(i)), new XAttribute("type", reader.GetFieldType(i).FullName)))));
                    var data = new XElement("data");
                    while (reader.MoveNext())
                        data.Add(new XElement("row", Enumerable.Range(0, reader.FieldCount).Select(i => new XElement("c" + i, reader.GetValue(i)))));
                    result.Add(data);
                }
                return Message.CreateMessage(OperationContext.Current.IncomingMessageVersion, "QueryXmlResponse", result.CreateReader());
            }
            catch (Exception ex) when (!(ex is FaultException))
            {
                throw new FaultException<InfoServiceFaultContract>(new InfoServiceFaultContract { Message = ex.Message }, ex.Message);
            }
            finally
            {
                QueryExecutionContext.ReleaseCurrent();
            }
        }

        public XmlElement Invoke(string entity, string verb, XmlElement[] parameters) => throw new NotSupportedException();
        public string Create(string entityType, PropertyBag properties) => throw new NotSupportedException();
        public PropertyBag Read(string uri) => throw new NotSupportedException();
        public void Update(string uri, PropertyBag propertiesToUpdate) => throw new NotSupportedException();
        public void BulkUpdate(string[] uris, PropertyBag propertiesToUpdate) => throw new NotSupportedException();
        public void Delete(string uri) => throw new NotSupportedException();
        public void BulkDelete(string[] uris) => throw new NotSupportedException();

        public void Dispose()
        {
            host.Close();
        }
    }
}
