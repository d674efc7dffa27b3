/*
 * Maps the "Orion.NetObjectDowntime" entity and loads its related Nodes records. Six properties
 * are stored through SetValue plus a backing field. DateTimeUntilNow, TotalDurationMin and Node
 * are plain auto-properties that never call SetValue. GetNode queries the context for Nodes whose
 * NodeDowntimeHistory.Uri equals this record's Uri, caches the result in _Node and returns it.
 * AssociatedNode reads that cache back, so GetNode must run first. DateTimeFrom, EntityId and
 * EntityType are flagged Key=true.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	using global::System;
	using global::System.Linq;
	using global::System.Collections.Generic;
	using global::System.ComponentModel;
	using global::System.Diagnostics;

	using global::System.Runtime.Serialization;

	using ValteMex.InformationService.Linq;

	/// <summary>
	/// Mapping of the "Orion.NetObjectDowntime" entity.
	/// </summary>
	[Entity("Orion.NetObjectDowntime")]
	public class NetObjectDowntime : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		private Nullable<DateTime> _DateTimeFrom;
		private Nullable<DateTime> _DateTimeUntil;
		private String _EntityId;
		private String _EntityType;
		private Nullable<int> _NodeId;
		private Nullable<int> _State;
		/// <summary>
		/// This cache is assigned only by GetNode. It holds the loaded Nodes as plain objects, and
		/// AssociatedNode casts them back.
		/// </summary>
		private List<object> _Node;
	
		public NetObjectDowntime()
		{
			// DateTimeUntilNow and TotalDurationMin have no entry here, matching their ReadOnly
			// flag and their plain auto-property form.
			propertyMapping = new global::System.Collections.Generic.Dictionary<global::System.String, global::System.String>
			{
				{"DateTimeFrom", "dbo.NetObjectDowntime.DateTimeFrom"},
				{"DateTimeUntil", "dbo.NetObjectDowntime.DateTimeUntil"},
				{"EntityId", "dbo.NetObjectDowntime.EntityId"},
				{"EntityType", "dbo.NetObjectDowntime.EntityType"},
				{"NodeId", "dbo.NetObjectDowntime.NodeId"},
				{"State", "dbo.NetObjectDowntime.State"}
			};
		}
			/// <summary>
			/// Gets or sets "DateTimeFrom" property.
			/// </summary>
			[Property("DateTimeFrom", Key=true)]
			public Nullable<DateTime> DateTimeFrom
			{
				// DateTimeFrom, EntityId and EntityType together carry Key=true. NodeId does not.
				get { return _DateTimeFrom; }
				set 
				{ 
					SetValue("DateTimeFrom", value);
					_DateTimeFrom = value;
				}
			}

			/// <summary>
			/// Gets or sets "DateTimeUntil" property.
			/// </summary>
			[Property("DateTimeUntil")]
			public Nullable<DateTime> DateTimeUntil
			{
				get { return _DateTimeUntil; }
				set 
				{ 
					SetValue("DateTimeUntil", value);
					_DateTimeUntil = value;
				}
			}

			/// <summary>
			/// Gets or sets "DateTimeUntilNow" property.
			/// </summary>
			[Property("DateTimeUntilNow", ReadOnly=true)]
			public Nullable<DateTime> DateTimeUntilNow { get; set; }

			/// <summary>
			/// Gets or sets "EntityId" property.
			/// </summary>
			[Property("EntityId", Key=true)]
			public String EntityId
			{
				get { return _EntityId; }
				set 
				{ 
					SetValue("EntityId", value);
					_EntityId = value;
				}
			}

			/// <summary>
			/// Gets or sets "EntityType" property.
			/// </summary>
			[Property("EntityType", Key=true)]
			public String EntityType
			{
				get { return _EntityType; }
				set 
				{ 
					SetValue("EntityType", value);
					_EntityType = value;
				}
			}

			/// <summary>
			/// Gets or sets "NodeId" property.
			/// </summary>
			[Property("NodeId")]
			public Nullable<int> NodeId
			{
				get { return _NodeId; }
				set 
				{ 
					SetValue("NodeId", value);
					_NodeId = value;
				}
			}

			/// <summary>
			/// Gets or sets "State" property.
			/// </summary>
			[Property("State")]
			public Nullable<int> State
			{
				get { return _State; }
				set 
				{ 
					SetValue("State", value);
					_State = value;
				}
			}

			/// <summary>
			/// Gets or sets "TotalDurationMin" property.
			/// </summary>
			[Property("TotalDurationMin", ReadOnly=true)]
			public Nullable<int> TotalDurationMin { get; set; }

			/// <summary>
			/// Gets or sets "Node" property.
			/// </summary>
			[Property("Node", NavigationProperty=true)]
			public Nodes Node { get; set; }

			/// <summary>
			/// Gets or sets "AssociatedNode" property.
			/// </summary>
			[Property("AssociatedNode", NavigationPropertyCollection=true)]
			public List<Nodes> AssociatedNode {
				get
				{
					// The cached list is cast back to Nodes. If GetNode has not run, this works on
					// the unassigned _Node.
					var lst = CastCollection<Nodes>(_Node);
					// ToList makes a new list, so changes to the returned list do not alter the
					// cache. When the cast yields null, the null-conditional returns null.
					return (lst?.ToList());
				}
			}
		
		/// <summary>
		/// The context must be non-null and this.Uri non-empty. Each failure throws
		/// ArgumentNullException.
		/// </summary>
		public List<Nodes> GetNode(SwisContext ctx)
		{
			if (ctx == null)
			{
				throw new ArgumentNullException("ctx");
			}

			var idVal = this.Uri;

			// An empty Uri also throws ArgumentNullException, with the parameter name "Uri", not
			// only a null one.
			if (string.IsNullOrEmpty(idVal))
			{
				throw new ArgumentNullException("Uri");
			}

			// ToList runs the query immediately, so the cache holds fixed results rather than a
			// deferred query.
			var lst = ctx.Entity<Nodes>().Where(p => p.NodeDowntimeHistory.Uri == idVal).ToList();

			// A later call replaces the earlier cache entirely, and AssociatedNode then reflects
			// the latest load.
			this._Node = CastCollection<object>(lst);

			// Returns the list from the query itself, not the cast copy stored in _Node.
			return lst;
		}

		public static NetObjectDowntime Create(SwisContext db, NetObjectDowntime entityToCreate)
		{
			return Create(db, "Orion.NetObjectDowntime", entityToCreate);
		}

		public NetObjectDowntime Create(SwisContext db)
		{
			// The instance's current values, including the three key properties, are what get
			// passed to the base Create.
			return Create<NetObjectDowntime>(db, "Orion.NetObjectDowntime", this);
		}

		public static NetObjectDowntime Read(SwisContext db, String Uri)
		{
			return Read<NetObjectDowntime>(db, Uri);
		}

		public NetObjectDowntime Read(SwisContext db)
		{
			return Read<NetObjectDowntime>(db, this.Uri);
		}

		public static void Update(SwisContext db, NetObjectDowntime entityToUpdate, String[] propertySet=null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, String[] propertySet=null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, NetObjectDowntime entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		public static void BulkDelete(SwisContext db, NetObjectDowntime[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}
