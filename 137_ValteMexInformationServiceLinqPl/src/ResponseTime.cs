/*
 * Maps a response-time statistics record to the Orion.ResponseTime entity, exposing each column as
 * a nullable property and forwarding create, read, update and delete calls to the base class under
 * that entity name. Each mapped setter reports the change through SetValue before storing the
 * value in its backing field. GetNode must run before AssociatedNode can return anything from a
 * query, because GetNode fills the shared _Node cache that the property reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	[EntityAttribute("Orion.ResponseTime")]
	public class ResponseTime : ValteMex.InformationService.Linq.Plugins.OLM.System.StatisticsEntity, ISwisEntity
	{
		public ResponseTime()
		{
			// Property names map to qualified column paths, and ObservationTimestamp and DateTime
			// both point at dbo.ResponseTime.DateTime, so either name reaches the same column.
			// PercentDown, Node and AssociatedNode have no entry here.
			this.propertyMapping = new Dictionary<string, string>
			{
				{"Archive", "dbo.ResponseTime.Archive" },
				{"Availability", "dbo.ResponseTime.Availability" },
				{"AvgResponseTime", "dbo.ResponseTime.AvgResponseTime" },
				{"DateTime", "dbo.ResponseTime.DateTime" },
				{"MaxResponseTime", "dbo.ResponseTime.MaxResponseTime" },
				{"MinResponseTime", "dbo.ResponseTime.MinResponseTime" },
				{"NodeID", "dbo.ResponseTime.NodeID" },
				{"ObservationTimestamp", "dbo.ResponseTime.DateTime" },
				{"PercentLoss", "dbo.ResponseTime.PercentLoss" },
				{"Weight", "dbo.ResponseTime.Weight" }
			};
		}

		#region Private fields

		private Byte? _Archive;

		private Double? _Availability;

		private Int16? _AvgResponseTime;

		private DateTime? _DateTime;

		private Int16? _MaxResponseTime;

		private Int16? _MinResponseTime;

		private Int32? _NodeID;

		private Int16? _PercentLoss;

		/// <summary>
		/// Holds the nodes last fetched by GetNode as plain objects, and stays null until GetNode
		/// runs.
		/// </summary>
		private List<object> _Node;

		#endregion Private fields

        #region Properties

		[PropertyAttribute("Archive", ReadOnly=false, Key=false)]
		public Byte? Archive 
		{
			get
			{
				return this._Archive;
			}
			set
			{
				// SetValue runs before the field is written, so if it throws, the getter keeps
				// returning the old value.
				base.SetValue("Archive", value);
				this._Archive = value;
			}
		}

		[PropertyAttribute("Availability", ReadOnly=false, Key=false)]
		public Double? Availability 
		{
			get
			{
				return this._Availability;
			}
			set
			{
				base.SetValue("Availability", value);
				this._Availability = value;
			}
		}

		[PropertyAttribute("AvgResponseTime", ReadOnly=false, Key=false)]
		public Int16? AvgResponseTime 
		{
			get
			{
				return this._AvgResponseTime;
			}
			set
			{
				base.SetValue("AvgResponseTime", value);
				this._AvgResponseTime = value;
			}
		}

		[PropertyAttribute("DateTime", ReadOnly=false, Key=false)]
		public DateTime? DateTime 
		{
			get
			{
				return this._DateTime;
			}
			set
			{
				base.SetValue("DateTime", value);
				this._DateTime = value;
			}
		}

		[PropertyAttribute("MaxResponseTime", ReadOnly=false, Key=false)]
		public Int16? MaxResponseTime 
		{
			get
			{
				return this._MaxResponseTime;
			}
			set
			{
				base.SetValue("MaxResponseTime", value);
				this._MaxResponseTime = value;
			}
		}

		[PropertyAttribute("MinResponseTime", ReadOnly=false, Key=false)]
		public Int16? MinResponseTime 
		{
			get
			{
				return this._MinResponseTime;
			}
			set
			{
				base.SetValue("MinResponseTime", value);
				this._MinResponseTime = value;
			}
		}

		[PropertyAttribute("NodeID", ReadOnly=false, Key=false)]
		public Int32? NodeID 
		{
			get
			{
				return this._NodeID;
			}
			set
			{
				base.SetValue("NodeID", value);
				this._NodeID = value;
			}
		}

		/// <summary>
		/// This property is read-only and absent from propertyMapping, and as an auto-property its
		/// setter skips SetValue.
		/// </summary>
		[PropertyAttribute("PercentDown", ReadOnly=true, Key=false)]
		public Double? PercentDown { get; set; }

		[PropertyAttribute("PercentLoss", ReadOnly=false, Key=false)]
		public Int16? PercentLoss 
		{
			get
			{
				return this._PercentLoss;
			}
			set
			{
				base.SetValue("PercentLoss", value);
				this._PercentLoss = value;
			}
		}

		[PropertyAttribute("Node", ReadOnly=false, Key=false, NavigationProperty = true, NavigationPropertyCollection = false)]
		public Orion.Nodes Node { get; set; }

		[PropertyAttribute("AssociatedNode", ReadOnly=false, Key=false, NavigationProperty = false, NavigationPropertyCollection = true)]
		public List<Orion.Nodes> AssociatedNode 
		{
			get
			{
				// Each read builds a fresh list from the cache, so changes to the returned list do
				// not reach _Node. Null comes back when CastCollection yields null.
				List<Nodes> collection = base.CastCollection<Nodes>(this._Node);
				if (collection != null)
				{
					return collection.ToList<Nodes>();
				}
				
				return null;
			}
		}

		#endregion Properties

		#region Methods
		
		/// <summary>
		/// Queries the nodes whose ResponseTimeHistory has this entity's Uri and materialises them
		/// at once with ToList. It caches them for AssociatedNode and returns the same list.
		/// </summary>
		public List<Orion.Nodes> GetNode(SwisContext ctx) 
		{
			if (ctx == null) 
			{
				throw new ArgumentNullException("ctx");
			}
			if (String.IsNullOrEmpty(this.Uri)) 
			{
				// A null or empty Uri is rejected before any query is built, with the property
				// name given as the parameter name.
				throw new ArgumentNullException("Uri");
			}
			var results = (
				from p in ctx.Entity<Orion.Nodes>()
				where p.ResponseTimeHistory.Uri == Uri
				select p).ToList<Orion.Nodes>();
			this._Node = this.CastCollection<object>(results);
			return results;
		}

		public static  new ResponseTime Create(SwisContext db, ResponseTime entityToCreate)
		{
			return Create<ResponseTime>(db, "Orion.ResponseTime", entityToCreate);
		}

		public ResponseTime Create(SwisContext db)
		{
			return Create<ResponseTime>(db, "Orion.ResponseTime", this);
		}

		public static  new ResponseTime Read(SwisContext db, string Uri)
		{
			return Read<ResponseTime>(db, Uri);
		}

		public ResponseTime Read(SwisContext db)
		{
			return Read<ResponseTime>(db, this.Uri);
		}

		public static  new void Update(SwisContext db, ResponseTime entityToUpdate, string[] propertySet = null)
		{
			// The object cast selects the base overload, and without it the call would bind back
			// to this method and recurse.
			Update(db, (object) entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			Update(db, (object) this, propertySet);
		}

		public static  new void Delete(SwisContext db, ResponseTime entityToDelete)
		{
			Delete(db, (object) entityToDelete);
		}

		public static  new void BulkDelete(SwisContext db, ResponseTime[] entitiesToDelete)
		{
			BulkDelete(db, (object[]) entitiesToDelete);
		}

		/// <summary>
		/// Delete(db, this) binds to the static ResponseTime overload above, which then casts to
		/// object.
		/// </summary>
		public  new void Delete(SwisContext db)
		{
			Delete(db, this);
		}
		#endregion Methods
    }
}
