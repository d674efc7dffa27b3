using System;
using ValteMex.InformationService.Linq;
using System.Linq;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// SwisEntity of type Orion.OrionServers.
	/// </summary>
	[Entity("Orion.OrionServers")]
	public class OrionServers : Entity, ISwisEntity
	{
		#region Member Variables
		/// <summary>
		/// Read-only values such as DetailsUrl, DisplayName and Status have no backing fields or
		/// mapping entries, so they are never sent on update.
		/// </summary>
		private bool? _AgentAutoDeploy;
		private string _Details;
		private string _HostName;
		private int? _NodeID;
		private int? _OrionServerID;
		private DateTime? _SWAKeepAlive;
		private string _SWAVersion;
		private string _ServerType;
		/// <summary>
		/// Separate caches for each navigation, each filled only by its own Get method.
		/// </summary>
		private List<object> _Node;
		private List<object> _ReachabilityInfo;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="OrionServers"/> class.
		/// </summary>
        public OrionServers()
            : base()
		{
			// Only writable properties are mapped; the read-only ones are left out on purpose, as
			// the mapping matches the set of updatable columns.
			propertyMapping = new Dictionary<string, string>
			{
				{"AgentAutoDeploy", "dbo.OrionServers.AgentAutoDeploy"},
				{"Details", "dbo.OrionServers.Details"},
				{"HostName", "dbo.OrionServers.HostName"},
				{"NodeID", "dbo.OrionServers.NodeID"},
				{"OrionServerID", "dbo.OrionServers.OrionServerID"},
				{"SWAKeepAlive", "dbo.OrionServers.SWAKeepAlive"},
				{"SWAVersion", "dbo.OrionServers.SWAVersion"},
				{"ServerType", "dbo.OrionServers.ServerType"},
			};

		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets AgentAutoDeploy.
		/// </summary>
		[Property("AgentAutoDeploy")]
		public bool? AgentAutoDeploy
		{
			get { return _AgentAutoDeploy; }
			set
			{
				SetValue("AgentAutoDeploy", value);
				_AgentAutoDeploy = value;
			}
		}

		/// <summary>
		/// Gets or sets Details.
		/// </summary>
		[Property("Details")]
		public string Details
		{
			get { return _Details; }
			set
			{
				SetValue("Details", value);
				_Details = value;
			}
		}

		/// <summary>
		/// Gets DetailsUrl.
		/// </summary>
		[Property("DetailsUrl", ReadOnly=true)]
		public string DetailsUrl { get; set; }

		/// <summary>
		/// Gets DisplayName.
		/// </summary>
		[Property("DisplayName", ReadOnly=true)]
		public string DisplayName { get; set; }

		/// <summary>
		/// Gets or sets HostName.
		/// </summary>
		[Property("HostName")]
		public string HostName
		{
			get { return _HostName; }
			set
			{
				SetValue("HostName", value);
				_HostName = value;
			}
		}

		/// <summary>
		/// Gets or sets NodeID.
		/// </summary>
		[Property("NodeID")]
		public int? NodeID
		{
			get { return _NodeID; }
			set
			{
				// NodeID is a plain column, not a key; OrionServerID is the key.
				SetValue("NodeID", value);
				_NodeID = value;
			}
		}

		/// <summary>
		/// Gets or sets OrionServerID (key).
		/// </summary>
		[Property("OrionServerID", Key=true)]
		public int? OrionServerID
		{
			get { return _OrionServerID; }
			set
			{
				// The key column; changing it changes which server record this instance refers to.
				SetValue("OrionServerID", value);
				_OrionServerID = value;
			}
		}

		/// <summary>
		/// Gets or sets SWAKeepAlive.
		/// </summary>
		[Property("SWAKeepAlive")]
		public DateTime? SWAKeepAlive
		{
			get { return _SWAKeepAlive; }
			set
			{
				// Stored as given; no time zone conversion is made here.
				SetValue("SWAKeepAlive", value);
				_SWAKeepAlive = value;
			}
		}

		/// <summary>
		/// Gets or sets SWAVersion.
		/// </summary>
		[Property("SWAVersion")]
		public string SWAVersion
		{
			get { return _SWAVersion; }
			set
			{
				SetValue("SWAVersion", value);
				_SWAVersion = value;
			}
		}

		/// <summary>
		/// Gets or sets ServerType.
		/// </summary>
		[Property("ServerType")]
		public string ServerType
		{
			get { return _ServerType; }
			set
			{
				SetValue("ServerType", value);
				_ServerType = value;
			}
		}

		/// <summary>
		/// Gets Status.
		/// </summary>
		[Property("Status", ReadOnly=true)]
		public int? Status { get; set; }

		/// <summary>
		/// Gets an instance of Node.
		/// </summary>
		[Property("Node", NavigationProperty=true)]
		public Nodes Node { get; set; }

		/// <summary>
		/// Gets an instance of Node.
		/// </summary>
		[Property("AssociatedNode", NavigationPropertyCollection=true)]
		public List<Nodes> AssociatedNode
		{
			get
			{
				// Null until GetNode runs; after that a new list copy is returned each time.
				var list = CastCollection<Nodes>(_Node);
				return list == null ? null : list.ToList();
			}
		}

		/// <summary>
		/// Gets an instance of ReachabilityInfo.
		/// </summary>
		[Property("ReachabilityInfo", NavigationProperty=true)]
		public ReachabilityInfo ReachabilityInfo { get; set; }

		/// <summary>
		/// Gets an instance of ReachabilityInfo.
		/// </summary>
		[Property("AssociatedReachabilityInfo", NavigationPropertyCollection=true)]
		public List<ReachabilityInfo> AssociatedReachabilityInfo
		{
			get
			{
				// Kept apart from the Node cache; null until GetReachabilityInfo runs.
				var list = CastCollection<ReachabilityInfo>(_ReachabilityInfo);
				return list == null ? null : list.ToList();
			}
		}
		#endregion

		#region Navigation Methods
		/// <summary>
		/// Gets a IEnumerable&lt;Nodes&gt; object that references a Nodes.
		/// </summary>
		/// <param name="ctx">The <see cref="SwisContext">SwisContext</see> to use for the query.</param>
		/// <exception cref="System.ArgumentNullException">ctx</exception>
		public List<Nodes> GetNode(SwisContext ctx)
		{
			if (ctx == null)
				throw new ArgumentNullException("ctx");
			
			// An unsaved server has no Uri, so the lookup is refused instead of returning nothing.
			if(string.IsNullOrEmpty(Uri))
				throw new ArgumentNullException("Uri");
			
			// Finds nodes whose OrionServer navigation is this server; runs at once.
			var node = ctx.Entity<Nodes>().Where(p => p.OrionServer.Uri == Uri).ToList();
			
			// Overwrites the previous cache even with an empty result.
			_Node = CastCollection<object>(node);
			
			return node;
		}

		/// <summary>
		/// Gets a IEnumerable&lt;ReachabilityInfo&gt; object that references a ReachabilityInfo.
		/// </summary>
		/// <param name="ctx">The <see cref="SwisContext">SwisContext</see> to use for the query.</param>
		/// <exception cref="System.ArgumentNullException">ctx</exception>
		public List<ReachabilityInfo> GetReachabilityInfo(SwisContext ctx)
		{
			if (ctx == null)
				throw new ArgumentNullException("ctx");
			
			// Same Uri precondition as GetNode; the exception names Uri, not ctx.
			if(string.IsNullOrEmpty(Uri))
				throw new ArgumentNullException("Uri");
			
			// Matches on the OrionServer navigation of ReachabilityInfo, not on the Node.
			var reachabilityInfo = ctx.Entity<ReachabilityInfo>().Where(p => p.OrionServer.Uri == Uri).ToList();
			
			// Stored so AssociatedReachabilityInfo can return it without a second query.
			_ReachabilityInfo = CastCollection<object>(reachabilityInfo);
			
			return reachabilityInfo;
		}
		#endregion

		#region Data Access Methods
		/// <summary>
		/// Insert a <see cref="OrionServers"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToCreate">The <see cref="OrionServers"/> object to create.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>Returns the <see cref="OrionServers">OrionServers</see> object that was created.</returns>
		public static OrionServers Create(SwisContext db, OrionServers entityToCreate)
		{
			return SwisEntity.Create<OrionServers>(db, "Orion.OrionServers", entityToCreate);
		}

		/// <summary>
		/// Inserts the current <see cref="OrionServers"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>Returns the current <see cref="OrionServers">OrionServers</see> object that was created.</returns>
		public OrionServers Create(SwisContext db)
		{
			// Read-only properties set on this instance are not mapped, so they are not sent on
			// create.
			return SwisEntity.Create<OrionServers>(db, "Orion.OrionServers", this);
		}

		/// <summary>
		/// Select a <see cref="OrionServers"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="Uri">Given Uri of <see cref="OrionServers"/> object.</param>
		/// <returns>The <see cref="OrionServers"/> that was selected if the object was found, otherwise null.</returns>
		public static OrionServers Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<OrionServers>(db, Uri);
		}

		/// <summary>
		/// Select the current <see cref="OrionServers"/> object. Identical to (T)<see cref="ValteMex.InformationService.Linq.SwisEntity.Read(ValteMex.InformationService.Linq.SwisContext, string)">Read</see>(db, this.Uri)
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <returns>The <see cref="OrionServers"/> that was selected if the object was found, otherwise null.</returns>
		public OrionServers Read(SwisContext db)
		{
			return SwisEntity.Read<OrionServers>(db, this.Uri);
		}

		/// <summary>
		/// Updates a <see cref="OrionServers"/> object in the data store using all Properties that are not read-only 
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToUpdate">Instance of a <see cref="OrionServers"/> object.</param>
		/// <param name="propertySet">An array of strings that specifies which property values to update for the given entityToUpdate object, otherwise null.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void Update(SwisContext db, OrionServers entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		/// <summary>
		/// Updates the current <see cref="OrionServers"/> object. Required SwisContext.IsTracking to be true.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="propertySet">An array of strings that specifies which property values to update for the current entity, otherwise null.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			// Only tracked, mapped columns are updated; Status and DisplayName never are.
			SwisEntity.Update(db, this, propertySet);
		}

		/// <summary>
		/// Deletes a <see cref="OrionServers"/> object in the data store.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToDelete">The <see cref="OrionServers"/> object to delete.</param>
		/// <seealso cref="OrionServers.Delete(SwisContext)"/>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void Delete(SwisContext db, OrionServers entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// Bulk-deletes an array of <see cref="OrionServers">OrionServers</see> object(s) in the data store.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entitiesToDelete">The IEnumerable of <see cref="OrionServers"/> object(s) to delete.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void BulkDelete(SwisContext db, OrionServers[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		/// <summary>
		/// Deletes the current <see cref="OrionServers"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
		#endregion
	}
}
