/*
 * Implements IInformationServiceProxy2 over a channel proxy. Every operation runs as a lambda
 * through proxy.Invoke, which supplies the InfoServiceProxy channel. Queries open an
 * InformationServiceConnection on that channel and fill a DataTable through a data adapter. Invoke
 * serializes each argument to XML, calls a named verb, and deserializes the reply. Dispose
 * releases the channel proxy only when the instance was built with autoDisposingProxy set to true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Xml;
using System.Xml.XPath;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common.InformationService
{
    internal class InformationServiceProxy : IInformationServiceProxy2
    {
        private IChannelProxy<InfoServiceProxy> proxy;
	    /// <summary>
	    /// This stays false with the one-argument constructor, so that proxy's owner must dispose
	    /// the channel itself.
	    /// </summary>
	    private readonly bool autoDisposingProxy;

        public InformationServiceProxy(IChannelProxy<InfoServiceProxy> proxy)
        {
            if (proxy == null)
                throw new ArgumentNullException("proxy");

            this.proxy = proxy;
        }

        public InformationServiceProxy(IChannelProxy<InfoServiceProxy> proxy, bool autoDisposingProxy)
        {
            if (proxy == null)
                throw new ArgumentNullException("proxy");

            this.proxy = proxy;
            this.autoDisposingProxy = autoDisposingProxy;
        }

        public DataTable Query(string query)
        {
            // Passing an empty dictionary lets the foreach below run with nothing to add. The
            // two-argument overload requires non-null parameters.
            return Query(query, new Dictionary<string, object>());
        }

        public DataTable Query(string query, IDictionary<string, object> parameters)
        {
            return proxy.Invoke(n =>
            {
                // The connection and command are disposed when the lambda ends, after the adapter
                // has filled the table.
                using (var con = new InformationServiceConnection(n, false))
                using (var cmd = new InformationServiceCommand(query, con))
                {
                    foreach (var parameter in parameters)
                        cmd.Parameters.AddWithValue(parameter.Key, parameter.Value);

                    var dt = new DataTable();
                    var da = new InformationServiceDataAdapter(cmd);
                    da.Fill(dt);
                    return dt;
                }
            });
        }

        public T Invoke<T>(string entityName, string verbName, params object[] paramaters)
        {
            return proxy.Invoke(n =>
            {
                XmlDocument doc = new XmlDocument();
                // Each argument is serialized as the inner XML of a temporary "arg" element, and
                // only its first child is sent, so the wrapper element itself never reaches the
                // service.
                var paramsArr = paramaters.Select(param =>
                {
                    XmlElement xml = doc.CreateElement("arg");
                    xml.InnerXml = SerializationHelper.ToXmlString(param);
                    return (XmlElement) xml.FirstChild;
                }).ToArray();
                XmlElement result = n.Invoke(entityName, verbName, paramsArr);
                XPathNavigator reader = result.CreateNavigator();
                // When no navigator is available, the result is default(T), which is null for
                // reference types and zero for numbers.
                if (reader == null)
                {
                    return default(T);
                }
                // Deserialization reads the reply's subtree with no extra known types, so T must
                // be resolvable on its own.
                return SerializationHelper.FromXmlString<T>(reader.ReadSubtree(), false, Enumerable.Empty<Type>());
            });
        }

        public DataTable Query(string query, bool useSeparateExecutionContext)
        {
            return Query(query);
        }

        public DataTable Query(string query, IDictionary<string, object> parameters, bool useSeparateExecutionContext)
        {
            return Query(query, parameters);
        }

        public string Create(string entityType, IDictionary<string, object> properties)
        {
            // The dictionaries are wrapped in a PropertyBag here and in Update and BulkUpdate,
            // because the channel methods take that type.
            return proxy.Invoke(n => n.Create(entityType, new PropertyBag(properties)));
        }

        public IDictionary<string, object> Read(string uri)
        {
            return proxy.Invoke(n => n.Read(uri));
        }
        
        public void Update(string uri, IDictionary<string, object> propertiesToUpdate)
        {
            proxy.Invoke(n => n.Update(uri, new PropertyBag(propertiesToUpdate)));
        }

        public void BulkUpdate(string[] uris, IDictionary<string, object> propertiesToUpdate)
        {
            proxy.Invoke(n => n.BulkUpdate(uris, new PropertyBag(propertiesToUpdate)));
        }

        public void Delete(string uri)
        {
            proxy.Invoke(n => n.Delete(uri));
        }

        public void BulkDelete(string[] uris)
        {
            proxy.Invoke(n => n.BulkDelete(uris));
        }

		/// <summary>
		/// Dispose does nothing for a non-owning proxy, so calling it on one leaves the channel
		/// open.
		/// </summary>
		public void Dispose ()
		{
			if (this.autoDisposingProxy)
			{
				proxy.Dispose();
			}
		}
    }
}
