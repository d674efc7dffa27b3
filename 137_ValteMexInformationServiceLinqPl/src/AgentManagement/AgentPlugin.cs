/*
 * Wraps one agent-plugin record as a typed entity: each property setter reports the change through
 * SetValue and then keeps the value in a private field, while the constructor maps property names
 * to qualified column names. GetAgent queries the context for agents whose Plugins.Uri matches
 * this entity's Uri, returns them and caches them in _Agent, which AssociatedAgent later reads
 * back. The CRUD methods forward to inherited helpers or to SwisEntity, and the instance overloads
 * pass this entity or its Uri.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement
{
	/// <summary>
	/// Auto generated wrapper for Orion.AgentManagement.AgentPlugin SWIS Entity, please do not modify by hand
	/// </summary>
	[EntityAttribute("Orion.AgentManagement.AgentPlugin")]
	public class AgentPlugin : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		// Properties
		[PropertyAttribute("AgentId", Key = true)]
		public int? AgentId
		{
			get
			{
				return _AgentId;
			}
			set
			{
				// SetValue runs before the field is written, so if it throws, the getter still
				// returns the old value; AgentId and PluginId both carry Key = true and together
				// form this entity's key.
				this.SetValue("AgentId", value);
				_AgentId = value; 
			}
		}
		private int? _AgentId;

		[PropertyAttribute("LastChange")]
		public DateTime? LastChange
		{
			get
			{
				return _LastChange;
			}
			set
			{
				this.SetValue("LastChange", value);
				_LastChange = value; 
			}
		}
		private DateTime? _LastChange;

		[PropertyAttribute("PluginId", Key = true)]
		public string PluginId
		{
			get
			{
				return _PluginId;
			}
			set
			{
				this.SetValue("PluginId", value);
				_PluginId = value; 
			}
		}
		private string _PluginId;

		[PropertyAttribute("Status")]
		public int? Status
		{
			get
			{
				return _Status;
			}
			set
			{
				this.SetValue("Status", value);
				_Status = value; 
			}
		}
		private int? _Status;

		[PropertyAttribute("StatusMessage")]
		public string StatusMessage
		{
			get
			{
				return _StatusMessage;
			}
			set
			{
				this.SetValue("StatusMessage", value);
				_StatusMessage = value; 
			}
		}
		private string _StatusMessage;

		[PropertyAttribute("Version")]
		public string Version
		{
			get
			{
				return _Version;
			}
			set
			{
				this.SetValue("Version", value);
				_Version = value; 
			}
		}
		private string _Version;
		/// <summary>
		/// Agent is a plain auto-property with no SetValue call, and it is separate from the _Agent
		/// cache that AssociatedAgent reads.
		/// </summary>
		[PropertyAttribute("Agent", NavigationProperty = true)]
		public Agent Agent { get; set; }
		[PropertyAttribute("AssociatedAgent", NavigationPropertyCollection = true)]
		public List<Agent> AssociatedAgent
		{ 
			get
			{
				// Try to cast to correct underlying concrete type
				var typed = this.CastCollection<Agent>(this._Agent);
				// Before GetAgent has run, _Agent is null. The null-conditional returns null
				// instead of throwing if the cast yields null. Otherwise ToList hands out a new
				// list, so edits to it leave the cache untouched.
				return typed?.ToList();
			}
		}
		
		// Navigation method Agent 
		public List<Agent> GetAgent (SwisContext ctx)
		{
			if (ctx == null) { throw new ArgumentNullException("ctx"); }
			// An empty Uri fails here too, raising ArgumentNullException rather than running a
			// query with an empty Uri.
			if (string.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }

			var data = ctx.Entity<Agent>()
				.Where(p => ((p.Plugins.Uri == Uri))).ToList();
			// Caching the result lets AssociatedAgent return these agents without another query,
			// and each later call replaces the cache.
			_Agent = this.CastCollection<object>(data);
			return data;		
		}
		
		// Constructors
		public AgentPlugin()
		{
			// DisplayName points at the same PluginId column as PluginId, and LastChange reads the
			// LastChangeUtc column.
			propertyMapping = new Dictionary<string, string>{
				{"AgentId", "dbo.AgentManagement_AgentPlugins.AgentId"},
				{"DisplayName", "dbo.AgentManagement_AgentPlugins.PluginId"},
				{"LastChange", "dbo.AgentManagement_AgentPlugins.LastChangeUtc"},
				{"PluginId", "dbo.AgentManagement_AgentPlugins.PluginId"},
				{"Status", "dbo.AgentManagement_AgentPlugins.Status"},
				{"StatusMessage", "dbo.AgentManagement_AgentPlugins.StatusMessage"},
				{"Version", "dbo.AgentManagement_AgentPlugins.Version"}
				};
		}
		
		// Associations
		private List<object> _Agent; 
		// CRUD
		public static AgentPlugin Create(SwisContext db, AgentPlugin entityToCreate)
		{
			return Create<AgentPlugin>(db, "Orion.AgentManagement.AgentPlugin", entityToCreate);
		}
		public AgentPlugin Create(SwisContext db)
		{
			return Create<AgentPlugin>(db, "Orion.AgentManagement.AgentPlugin", this);
		}

		public static AgentPlugin Read(SwisContext db, string Uri)
		{
			return Read<AgentPlugin>(db, Uri);
		}
		public AgentPlugin Read(SwisContext db)
		{
			return Read<AgentPlugin>(db, this.Uri);
		}

		public static void Update(SwisContext db, AgentPlugin entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, AgentPlugin entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}
		public static void BulkDelete(SwisContext db, AgentPlugin[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}

	} // AgentPlugin
} // ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement
