/*
 * Wraps one proxy record as a typed entity: four properties each report changes through SetValue
 * before storing them, and the constructor maps them to qualified column names, with ProxyId as
 * the key. Besides the CRUD forwarders it shares with the other entities, it exposes AddProxy and
 * DeleteProxy, which call the named verb on the Proxy entity through Invoke. Each verb has a
 * generic form that returns the result as T and a void form that requests object and discards it.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement
{
	/// <summary>
	/// Auto generated wrapper for Orion.AgentManagement.Proxy SWIS Entity, please do not modify by hand
	/// </summary>
	[EntityAttribute("Orion.AgentManagement.Proxy")]
	public class Proxy : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		// Properties
		[PropertyAttribute("ProxyCredentialId")]
		public int? ProxyCredentialId
		{
			get
			{
				return _ProxyCredentialId;
			}
			set
			{
				this.SetValue("ProxyCredentialId", value);
				_ProxyCredentialId = value; 
			}
		}
		private int? _ProxyCredentialId;

		[PropertyAttribute("ProxyId", Key = true)]
		public int? ProxyId
		{
			get
			{
				return _ProxyId;
			}
			set
			{
				this.SetValue("ProxyId", value);
				_ProxyId = value; 
			}
		}
		private int? _ProxyId;

		[PropertyAttribute("ProxyUrl")]
		public string ProxyUrl
		{
			get
			{
				return _ProxyUrl;
			}
			set
			{
				this.SetValue("ProxyUrl", value);
				_ProxyUrl = value; 
			}
		}
		private string _ProxyUrl;

		[PropertyAttribute("UseProxyAuthentication")]
		public bool? UseProxyAuthentication
		{
			get
			{
				return _UseProxyAuthentication;
			}
			set
			{
				this.SetValue("UseProxyAuthentication", value);
				_UseProxyAuthentication = value; 
			}
		}
		private bool? _UseProxyAuthentication;
		// Constructors
		public Proxy()
		{
			// No DisplayName entry is mapped for this entity, unlike the other two.
			propertyMapping = new Dictionary<string, string>{
				{"ProxyCredentialId", "dbo.AgentManagement_Proxy.ProxyCredentialId"},
				{"ProxyId", "dbo.AgentManagement_Proxy.ProxyId"},
				{"ProxyUrl", "dbo.AgentManagement_Proxy.ProxyUrl"},
				{"UseProxyAuthentication", "dbo.AgentManagement_Proxy.UseProxyAuthentication"}
				};
		}

		// Invoke
		public static T AddProxy<T>(SwisContext db, params object[] parameters)
		{
			// Arguments go through as the params array in the caller's order, and this wrapper
			// checks neither their count nor their types.
			return Invoke<T>(db, "Orion.AgentManagement.Proxy", "AddProxy", parameters);
		}
		public static void AddProxy(SwisContext db, params object[] parameters)
		{
			// The void form still calls Invoke with object as the result type and drops whatever
			// comes back.
			Invoke<object>(db, "Orion.AgentManagement.Proxy", "AddProxy", parameters);
			return;
		}
		public static T DeleteProxy<T>(SwisContext db, params object[] parameters)
		{
			// Deleting through the DeleteProxy verb is a separate path from the Delete and
			// BulkDelete methods below, which go through SwisEntity.
			return Invoke<T>(db, "Orion.AgentManagement.Proxy", "DeleteProxy", parameters);
		}
		public static void DeleteProxy(SwisContext db, params object[] parameters)
		{
			Invoke<object>(db, "Orion.AgentManagement.Proxy", "DeleteProxy", parameters);
			return;
		}

		// CRUD
		public static Proxy Create(SwisContext db, Proxy entityToCreate)
		{
			return Create<Proxy>(db, "Orion.AgentManagement.Proxy", entityToCreate);
		}
		public Proxy Create(SwisContext db)
		{
			return Create<Proxy>(db, "Orion.AgentManagement.Proxy", this);
		}

		public static Proxy Read(SwisContext db, string Uri)
		{
			return Read<Proxy>(db, Uri);
		}
		public Proxy Read(SwisContext db)
		{
			return Read<Proxy>(db, this.Uri);
		}

		public static void Update(SwisContext db, Proxy entityToUpdate, string[] propertySet = null)
		{
			// A null propertySet is forwarded as it is, and SwisEntity.Update decides what it
			// selects.
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, Proxy entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}
		public static void BulkDelete(SwisContext db, Proxy[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}

	} // Proxy
} // ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement
