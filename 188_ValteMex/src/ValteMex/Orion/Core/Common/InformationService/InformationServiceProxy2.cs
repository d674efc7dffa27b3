/*
 * Adapts an IInformationServiceProxy2 to the SwisConnectionProxy surface by forwarding each
 * overridden call, with the same arguments, to that inner proxy. QueryXml is the one override that
 * forwards nothing and throws NotSupportedException instead. Unlike InformationServiceProxy, this
 * class passes the useSeparateExecutionContext flag on to the inner proxy instead of dropping it.
 * Dispose always disposes the wrapped proxy.
 */
using System;
using System.Data;
using System.Xml.Linq;

using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Orion.Core.Common.InformationService 
{ 
	internal class InformationServiceProxy2 : SwisConnectionProxy 
	{ 
		private readonly IInformationServiceProxy2 proxy; 
		/// <summary>
		/// The factory uses this wrapper to turn a connection typed as IInformationServiceProxy2
		/// into a SwisConnectionProxy that the impersonation wrapper can accept.
		/// </summary>
		public InformationServiceProxy2(IInformationServiceProxy2 proxy) 
		{ 
			if (proxy == null) 
			{ 
				throw new ArgumentNullException("proxy"); 
			} 
			this.proxy = proxy; 
		} 
		public override DataTable Query(string query) 
		{ 
			return this.proxy.Query(query); 
		} 
		public override DataTable Query(string query, System.Collections.Generic.IDictionary<string, object> parameters) 
		{ 
			return this.proxy.Query(query, parameters); 
		} 
		public override XElement QueryXml(string query, System.Collections.Generic.IDictionary<string, object> parameters, bool hierarchical = true) 
		{ 
			// Callers that reach this adapter cannot get XML query results and must use the
			// tabular Query overloads.
			throw new NotSupportedException(); 
		} 
		public override T Invoke<T>(string entityName, string verbName, params object[] paramaters) 
		{ 
			return this.proxy.Invoke<T>(entityName, verbName, paramaters); 
		} 
		public override DataTable Query(string query, bool useSeparateExecutionContext) 
		{ 
			return this.proxy.Query(query, useSeparateExecutionContext); 
		} 
		public override DataTable Query(string query, System.Collections.Generic.IDictionary<string, object> parameters, bool useSeparateExecutionContext) 
		{ 
			return this.proxy.Query(query, parameters, useSeparateExecutionContext); 
		} 
		public override string Create(string entityType, System.Collections.Generic.IDictionary<string, object> properties) 
		{ 
			return this.proxy.Create(entityType, properties); 
		} 
		public override System.Collections.Generic.IDictionary<string, object> Read(string uri) 
		{ 
			return this.proxy.Read(uri); 
		} 
		public override void Update(string uri, System.Collections.Generic.IDictionary<string, object> propertiesToUpdate) 
		{ 
			this.proxy.Update(uri, propertiesToUpdate); 
		} 
		public override void BulkUpdate(string[] uris, System.Collections.Generic.IDictionary<string, object> propertiesToUpdate) 
		{ 
			this.proxy.BulkUpdate(uris, propertiesToUpdate); 
		} 
		public override void Delete(string uri) 
		{ 
			this.proxy.Delete(uri); 
		} 
		public override void BulkDelete(string[] uris) 
		{ 
			this.proxy.BulkDelete(uris); 
		} 
		/// <summary>
		/// Disposing this wrapper also disposes the wrapped connection, so the wrapper owns it.
		/// </summary>
		public override void Dispose() 
		{ 
			this.proxy.Dispose(); 
		} 
	} 
} 
