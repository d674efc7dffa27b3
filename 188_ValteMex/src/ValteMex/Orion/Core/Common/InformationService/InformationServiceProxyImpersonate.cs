/*
 * Runs every operation of another SwisConnectionProxy under an ImpersonationContext for one fixed
 * user name. Each override opens the context, calls the same method on the wrapped proxy, and lets
 * the using block dispose the context before the result is returned, also when the inner call
 * throws. The two useSeparateExecutionContext overloads go through this class's own Query methods,
 * so they are impersonated too but drop the flag. Dispose disposes the wrapped proxy, so this
 * wrapper owns it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Linq;

using ValteMex.InformationService.Contract2.Impersonation;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.InformationService 
{ 
	public class InformationServiceProxyImpersonate : SwisConnectionProxy 
	{ 
		private SwisConnectionProxy proxy; 
		private string userName; 
		/// <summary>
		/// Both arguments are required; an empty user name is also rejected, with
		/// ArgumentNullException.
		/// </summary>
		public InformationServiceProxyImpersonate(SwisConnectionProxy proxy, string userName) 
		{ 
			if (proxy == null) 
			{ 
				throw new ArgumentNullException("proxy"); 
			} 
			if (string.IsNullOrEmpty(userName)) 
			{ 
				throw new ArgumentNullException("userName"); 
			} 
			this.proxy = proxy; 
			this.userName = userName; 
		} 
		public override DataTable Query(string query) 
		{ 
			DataTable result; 
			// The result is kept in a local so the impersonation scope closes before the value is
			// returned; the inner call, and any exception it throws, happens inside the scope.
			using (new ImpersonationContext(this.userName)) 
			{ 
				result = this.proxy.Query(query); 
			} 
			return result; 
		} 
		public override DataTable Query(string query, IDictionary<string, object> parameters) 
		{ 
			DataTable result; 
			using (new ImpersonationContext(this.userName)) 
			{ 
				result = this.proxy.Query(query, parameters); 
			} 
			return result; 
		} 
		/// <summary>
		/// The raw message query is impersonated the same way as the tabular queries.
		/// </summary>
		public override Message Query(QueryXmlRequest query) 
		{ 
			Message result; 
			using (new ImpersonationContext(this.userName)) 
			{ 
				result = this.proxy.Query(query); 
			} 
			return result; 
		} 
		public override T Invoke<T>(string entityName, string verbName, params object[] paramaters) 
		{ 
			T result; 
			using (new ImpersonationContext(this.userName)) 
			{ 
				result = this.proxy.Invoke<T>(entityName, verbName, paramaters); 
			} 
			return result; 
		} 
		public override XmlElement Invoke(string entity, string verb, params XmlElement[] parameters) 
		{ 
			XmlElement result; 
			using (new ImpersonationContext(this.userName)) 
			{ 
				result = this.proxy.Invoke(entity, verb, parameters); 
			} 
			return result; 
		} 
		/// <summary>
		/// The flag is not forwarded, and calling this.Query instead of the inner proxy keeps the
		/// call inside the impersonation scope.
		/// </summary>
		public override DataTable Query(string query, bool useSeparateExecutionContext) 
		{ 
			return this.Query(query); 
		} 
		public override DataTable Query(string query, IDictionary<string, object> parameters, bool useSeparateExecutionContext) 
		{ 
			return this.Query(query, parameters); 
		} 
		public override string Create(string entityType, IDictionary<string, object> properties) 
		{ 
			string result; 
			using (new ImpersonationContext(this.userName)) 
			{ 
				result = this.proxy.Create(entityType, properties); 
			} 
			return result; 
		} 
		public override IDictionary<string, object> Read(string uri) 
		{ 
			IDictionary<string, object> result; 
			using (new ImpersonationContext(this.userName)) 
			{ 
				result = this.proxy.Read(uri); 
			} 
			return result; 
		} 
		public override void Update(string uri, IDictionary<string, object> propertiesToUpdate) 
		{ 
			using (new ImpersonationContext(this.userName)) 
			{ 
				this.proxy.Update(uri, propertiesToUpdate); 
			} 
		} 
		public override void BulkUpdate(string[] uris, IDictionary<string, object> propertiesToUpdate) 
		{ 
			using (new ImpersonationContext(this.userName)) 
			{ 
				this.proxy.BulkUpdate(uris, propertiesToUpdate); 
			} 
		} 
		public override void Delete(string uri) 
		{ 
			using (new ImpersonationContext(this.userName)) 
			{ 
				this.proxy.Delete(uri); 
			} 
		} 
		public override void BulkDelete(string[] uris) 
		{ 
			using (new ImpersonationContext(this.userName)) 
			{ 
				this.proxy.BulkDelete(uris); 
			} 
		} 
		/// <summary>
		/// hierarchical is passed through unchanged. When the wrapped proxy is an
		/// InformationServiceProxy2, as the factory builds it, this call ends in that proxy's
		/// NotSupportedException.
		/// </summary>
		public override XElement QueryXml(string query, IDictionary<string, object> parameters, bool hierarchical = true) 
		{ 
			XElement result; 
			using (new ImpersonationContext(this.userName)) 
			{ 
				result = this.proxy.QueryXml(query, parameters, hierarchical); 
			} 
			return result; 
		} 
		public override void Dispose() 
		{ 
			this.proxy.Dispose(); 
		} 
	} 
} 
