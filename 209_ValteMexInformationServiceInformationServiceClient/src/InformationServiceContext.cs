using System;
using System.Collections;
using System.Collections.Generic;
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

        public InformationServiceQuery<T> CreateQuery<T>(string query) where T : new()
        {
            return new InformationServiceQuery<T>(this, query);
        }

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

    /// <summary>
    /// A SWQL query whose rows are read as objects of T: each column sets the property of the same
    /// name (columns without one, and null cells, are skipped).
    /// </summary>
    public class InformationServiceQuery<T> : IEnumerable<T> where T : new()
    {
        private readonly InformationServiceContext context;
        private readonly string query;

        public InformationServiceQuery(InformationServiceContext context, string query)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
            this.query = query;
        }

        public IEnumerator<T> GetEnumerator()
        {
            using (var reader = new InformationServiceDataReader(context.Proxy.Query(new QueryXmlRequest(query, new PropertyBag()))))
            {
                while (reader.Read())
                {
                    var item = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        var property = typeof(T).GetProperty(reader.GetName(i));
                        if (property == null || !property.CanWrite || reader.IsDBNull(i))
                            continue;
                        var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                        object value = reader.GetValue(i);
                        property.SetValue(item, type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture));
                    }
                    yield return item;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
