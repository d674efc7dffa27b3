/*
 * Wraps a pooled channel to the information service so that queries, verb invocations and
 * create/read/update/delete calls can be issued through the SwisConnectionProxy surface. Every
 * public operation builds a delegate that receives the pooled InfoServiceProxy and hands it to
 * proxy.Invoke together with a ChannelProxyBehavior. The query paths pass WithBaseBehavior, while
 * the verb and entity-change paths pass WithoutBaseBehavior. Query work runs inside
 * GetSettingsContext, so federation is switched off unless a surrounding settings context already
 * set a value. Verb arguments are serialized to XML, and each null is replaced by one shared
 * xsi:nil element built once in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Linq;

using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.Contract2.Impersonation;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Common;
using System.Collections.Concurrent;
using ServiceModel = System.ServiceModel; 

namespace ValteMex.Orion.Core.Common.InformationService 
{ 
	internal class InformationServiceProxy : SwisConnectionProxy 
	{ 
		/// <summary>
		/// Shared channel source that a factory may own and hand to many wrappers, which is why
		/// disposing it depends on autoDisposingProxy.
		/// </summary>
		private readonly IChannelProxy<InfoServiceProxy> proxy; 
		private readonly bool autoDisposingProxy; 
		/// <summary>
		/// Built once per type and returned for every null verb argument, so each null in any call
		/// maps to this same element instance.
		/// </summary>
		private static readonly XmlElement XmlNullValueRepresentation; 
		static InformationServiceProxy() 
		{ 
			XmlNullValueRepresentation = InitialzeXmlElementNullValueRepresentation(); 
		} 
		private static XmlElement InitialzeXmlElementNullValueRepresentation() 
		{ 
			// The element and the attribute are both created in the XML Schema instance namespace
			// with the xsi prefix, so the placeholder carries xsi:nil="true".
			string uri = "http://www.w3.org/2001/XMLSchema-instance"; 
			XmlDocument xmlDocument = new XmlDocument(); 
			XmlElement xmlElement = xmlDocument.CreateElement("xsi:object", uri); 
			XmlAttribute xmlAttribute = xmlDocument.CreateAttribute("xsi:nil", uri); 
			xmlAttribute.Value = "true"; 
			xmlElement.Attributes.Append(xmlAttribute); 
			return xmlElement; 
		} 
		/// <summary>
		/// Leaves autoDisposingProxy false, so disposing this wrapper does not dispose the shared
		/// channel proxy.
		/// </summary>
		public InformationServiceProxy(IChannelProxy<InfoServiceProxy> proxy) 
		{ 
			if (proxy == null) 
			{ 
				throw new ArgumentNullException("proxy"); 
			} 
			this.proxy = proxy; 
		} 
		public InformationServiceProxy(IChannelProxy<InfoServiceProxy> proxy, bool autoDisposingProxy) 
		{ 
			if (proxy == null) 
			{ 
				throw new ArgumentNullException("proxy"); 
			} 
			this.proxy = proxy; 
			this.autoDisposingProxy = autoDisposingProxy; 
		} 
		public override DataTable Query(string query) 
		{ 
			// Passes an empty dictionary rather than null, so the parameter loop runs zero times.
			return Query(query, new Dictionary<string, object>()); 
		} 
		public override DataTable Query(string query, IDictionary<string, object> parameters) 
		{ 
			Func<InfoServiceProxy, DataTable> func = delegate(InfoServiceProxy context) 
			{ 
				DataTable result; 
				// GetSettingsContext returns null when a context is already current; using accepts
				// null and then disposes nothing.
				using (GetSettingsContext()) 
				{ 
					// The connection, command and adapter are built over the pooled context and
					// live only for this one fill; the connection gets false as its second
					// argument.
					using (InformationServiceConnection informationServiceConnection = new InformationServiceConnection(context, false)) 
					{ 
						using (InformationServiceCommand informationServiceCommand = new InformationServiceCommand(query, informationServiceConnection)) 
						{ 
							// A null parameter dictionary is allowed and adds nothing; each key is
							// used unchanged as the parameter name.
							if (parameters != null) 
							{ 
								foreach (KeyValuePair<string, object> keyValuePair in parameters) 
								{ 
									informationServiceCommand.Parameters.AddWithValue(keyValuePair.Key, keyValuePair.Value); 
								} 
							} 
							DataTable dataTable = new DataTable(); 
							InformationServiceDataAdapter informationServiceDataAdapter = new InformationServiceDataAdapter(informationServiceCommand); 
							informationServiceDataAdapter.Fill(dataTable); 
							result = dataTable; 
						} 
					} 
				} 
				return result; 
			}; 
			return proxy.Invoke<DataTable>(func, ChannelProxyBehavior.WithBaseBehavior); 

		} 
		public override XElement QueryXml(string query, IDictionary<string, object> parameters, bool hierarchical = true) 
		{ 
			Func<InfoServiceProxy, XElement> func = delegate(InfoServiceProxy context) 
			{ 
				XElement result; 
				using (GetSettingsContext()) 
				{ 
					using (InformationServiceContext informationServiceContext = new InformationServiceContext(context)) 
					{ 
						// A null parameter dictionary becomes an empty PropertyBag, so the query
						// always receives a bag.
						using (InformationServiceQuery informationServiceQuery = new InformationServiceQuery(informationServiceContext, query, (parameters != null) ? new PropertyBag(parameters) : new PropertyBag())) 
						{ 
							using (XmlReader xmlReader = informationServiceQuery.Execute(hierarchical)) 
							{ 
								// Reads the reader's first node and casts it to XElement;
								// hierarchical is passed straight to Execute.
								result = (XElement)XNode.ReadFrom(xmlReader); 
							} 
						} 
					} 
				} 
				return result; 
			}; 
			return proxy.Invoke<XElement>(func, ChannelProxyBehavior.WithBaseBehavior); 
		} 
		public override T Invoke<T>(string entityName, string verbName, params object[] paramaters) 
		{ 
			// Inside this delegate, proxy names the pooled InfoServiceProxy and not the field, so
			// proxy.Invoke below is the service call itself.
			Func<InfoServiceProxy, T> func = delegate(InfoServiceProxy proxy) 
			{ 
				var doc = new XmlDocument(); 
				// Each non-null argument is serialized to an XML string, parsed as the inner XML
				// of a scratch arg element, and that element's first child is taken; e.g.
				// arguments (5, null) become [the serialized element for 5,
				// XmlNullValueRepresentation].
				var xmlParams = paramaters.Select(param => { 
					if (param == null)
						return InformationServiceProxy.XmlNullValueRepresentation;
					
					var result = doc.CreateElement("arg");
					result.InnerXml = SerializationHelper.ToXmlString(param);
					return (XmlElement)result.FirstChild;
				}).ToArray(); 
				var xmlResult = proxy.Invoke(entityName, verbName, xmlParams); 

				var navigator = xmlResult.CreateNavigator(); 

				// A result with no navigator maps to default(T), e.g. null for reference types and
				// 0 for int.
				if (navigator == null) 
				{ 
					return default(T); 
				} 

				// Otherwise the whole result subtree is deserialized to T with no extra known
				// types.
				return SerializationHelper.FromXmlString<T>(navigator.ReadSubtree(), false, Enumerable.Empty<Type>()); 
			}; 
			return proxy.Invoke(func, ChannelProxyBehavior.WithoutBaseBehavior); 
		} 
		public override XmlElement Invoke(string entity, string verb, params XmlElement[] parameters) 
		{ 
			// Raw XML arguments go to the service unchanged; no null substitution happens on this
			// path.
			return proxy.Invoke((InfoServiceProxy context) =>  
				context.Invoke(entity, verb, parameters), ChannelProxyBehavior.WithoutBaseBehavior); 
		} 
		/// <summary>
		/// useSeparateExecutionContext is not used; both flag overloads route to the matching Query
		/// overload that has no flag.
		/// </summary>
		public override DataTable Query(string query, bool useSeparateExecutionContext) 
		{ 
			return this.Query(query); 
		} 
		public override DataTable Query(string query, IDictionary<string, object> parameters, bool useSeparateExecutionContext) 
		{ 
			return this.Query(query, parameters); 
		} 
		public override ServiceModel.Channels.Message Query(QueryXmlRequest query) 
		{ 
			Func<InfoServiceProxy, ServiceModel.Channels.Message> func = delegate(InfoServiceProxy context) 
			{ 
				ServiceModel.Channels.Message result; 
				// The message comes straight from the service; only the federation setting is
				// applied around the call.
				using (GetSettingsContext()) 
				{ 
					result = context.Query(query); 
				} 
				return result; 
			}; 
			return proxy.Invoke<ServiceModel.Channels.Message>(func, ChannelProxyBehavior.WithBaseBehavior); 
		} 
		/// <summary>
		/// When no context is current, returns a new one with FederationEnabled false for the
		/// caller to dispose. When one is current but has no federation value, that context is set
		/// to false in place and null is returned, so the change stays on it after the call. An
		/// existing true or false is left alone.
		/// </summary>
		private static SwisSettingsContext GetSettingsContext() 
		{ 
			SwisSettingsContext result = null; 
			if (SwisSettingsContext.Current == null) 
			{ 
				result = new SwisSettingsContext(); 
				result.FederationEnabled = new bool?(false); 
			} 
			else if (!SwisSettingsContext.Current.FederationEnabled.HasValue) 
			{ 
				SwisSettingsContext.Current.FederationEnabled = new bool?(false); 
			} 
			return result; 
		} 
		public override string Create(string entityType, IDictionary<string, object> properties) 
		{ 
			// The property dictionary is wrapped in a PropertyBag before it goes to the service.
			Func<InfoServiceProxy, string> func = (InfoServiceProxy context) => context.Create(entityType, new PropertyBag(properties)); 
			return proxy.Invoke<string>(func, ChannelProxyBehavior.WithoutBaseBehavior); 
		} 
		public override IDictionary<string, object> Read(string uri) 
		{ 
			Func<InfoServiceProxy, IDictionary<string, object>> func = (InfoServiceProxy context) => context.Read(uri); 
			return proxy.Invoke<IDictionary<string, object>>(func, ChannelProxyBehavior.WithoutBaseBehavior); 
		} 
		public override void Update(string uri, IDictionary<string, object> propertiesToUpdate) 
		{ 
			Action<InfoServiceProxy> action = delegate(InfoServiceProxy context) 
			{ 
				context.Update(uri, new PropertyBag(propertiesToUpdate)); 
			}; 
			proxy.Invoke(action, ChannelProxyBehavior.WithoutBaseBehavior); 
		} 
		public override void BulkUpdate(string[] uris, IDictionary<string, object> propertiesToUpdate) 
		{ 
			Action<InfoServiceProxy> action = delegate(InfoServiceProxy context) 
			{ 
				context.BulkUpdate(uris, new PropertyBag(propertiesToUpdate)); 
			}; 
			proxy.Invoke(action, ChannelProxyBehavior.WithoutBaseBehavior); 
		} 
		public override void Delete(string uri) 
		{ 
			Action<InfoServiceProxy> action = delegate(InfoServiceProxy context) 
			{ 
				context.Delete(uri); 
			}; 
			proxy.Invoke(action, ChannelProxyBehavior.WithoutBaseBehavior); 
		} 
		public override void BulkDelete(string[] uris) 
		{ 
			Action<InfoServiceProxy> action = delegate(InfoServiceProxy context) 
			{ 
				context.BulkDelete(uris); 
			}; 
			proxy.Invoke(action, ChannelProxyBehavior.WithoutBaseBehavior); 
		} 
		/// <summary>
		/// Disposes the shared channel proxy only when this wrapper was created with
		/// autoDisposingProxy true; otherwise the proxy's owner must dispose it.
		/// </summary>
		public override void Dispose() 
		{ 
			if (this.autoDisposingProxy) 
			{ 
				this.proxy.Dispose(); 
			} 
		} 
	} 
} 
