/*
 * Describes one load-average sample of a node, with minimum, average and maximum values for the
 * 1-, 5- and 15-minute windows, plus the node ID, an Archive value and a timestamp. Besides the
 * mapped columns, the class can load the nodes that refer to this sample. GetNode queries them
 * through the context and caches the result in a private list, and AssociatedNode later serves
 * that cache without running a query. GetNode therefore has to run before AssociatedNode returns
 * anything it loaded. Create, read, update and delete calls forward to the generic helpers.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
	using global::System;
	using global::System.Linq;
	using global::System.Linq.Expressions;
	using global::System.Collections.Generic;
	using ValteMex.InformationService.Linq;
	using ValteMex.InformationService.Linq.Plugins;
	using ValteMex.InformationService.Linq.Plugins.OLM.System;

	[EntityAttribute("Orion.LoadAverage")]
	public  class LoadAverage : StatisticsEntity , ISwisEntity {

		public LoadAverage() {
			// ObservationTimestamp and TimeStamp both map to the TimeStampUTC column, so both
			// names reach one stored value. Weight and ObservationTimestamp have entries here but
			// no property declared in this class.
			this.propertyMapping = new Dictionary<string,string> { 
				{ "Archive", "dbo.LoadAverage.Archive" },
				{ "LoadAverage15Avg", "dbo.LoadAverage.LoadAverage15Avg" },
				{ "LoadAverage15Max", "dbo.LoadAverage.LoadAverage15Max" },
				{ "LoadAverage15Min", "dbo.LoadAverage.LoadAverage15Min" },
				{ "LoadAverage1Avg", "dbo.LoadAverage.LoadAverage1Avg" },
				{ "LoadAverage1Max", "dbo.LoadAverage.LoadAverage1Max" },
				{ "LoadAverage1Min", "dbo.LoadAverage.LoadAverage1Min" },
				{ "LoadAverage5Avg", "dbo.LoadAverage.LoadAverage5Avg" },
				{ "LoadAverage5Max", "dbo.LoadAverage.LoadAverage5Max" },
				{ "LoadAverage5Min", "dbo.LoadAverage.LoadAverage5Min" },
				{ "NodeID", "dbo.LoadAverage.NodeID" },
				{ "ObservationTimestamp", "dbo.LoadAverage.TimeStampUTC" },
				{ "TimeStamp", "dbo.LoadAverage.TimeStampUTC" },
				{ "Weight", "dbo.LoadAverage.Weight" }
			};
		}


		/// <summary>
		/// Stored as a nullable byte, so values are limited to 0 through 255 or null.
		/// </summary>
		private  Nullable<Byte> _Archive;

		[PropertyAttribute("Archive")] 
		public Nullable<Byte> Archive { 
			get { 
				return this._Archive; 
			} 
			set { 
				SetValue( "Archive", value );
				this._Archive = value; 
			} 
		}



		/// <summary>
		/// The nine LoadAverage properties share one pattern, with 1, 5 or 15 after LoadAverage and
		/// Min, Avg or Max as the suffix, each mapped to the column of exactly that name.
		/// </summary>
		private  Nullable<Double> _LoadAverage15Avg;

		[PropertyAttribute("LoadAverage15Avg")] 
		public Nullable<Double> LoadAverage15Avg { 
			get { 
				return this._LoadAverage15Avg; 
			} 
			set { 
				SetValue( "LoadAverage15Avg", value );
				this._LoadAverage15Avg = value; 
			} 
		}



		private  Nullable<Double> _LoadAverage15Max;

		[PropertyAttribute("LoadAverage15Max")] 
		public Nullable<Double> LoadAverage15Max { 
			get { 
				return this._LoadAverage15Max; 
			} 
			set { 
				SetValue( "LoadAverage15Max", value );
				this._LoadAverage15Max = value; 
			} 
		}



		private  Nullable<Double> _LoadAverage15Min;

		[PropertyAttribute("LoadAverage15Min")] 
		public Nullable<Double> LoadAverage15Min { 
			get { 
				return this._LoadAverage15Min; 
			} 
			set { 
				SetValue( "LoadAverage15Min", value );
				this._LoadAverage15Min = value; 
			} 
		}



		private  Nullable<Double> _LoadAverage1Avg;

		[PropertyAttribute("LoadAverage1Avg")] 
		public Nullable<Double> LoadAverage1Avg { 
			get { 
				return this._LoadAverage1Avg; 
			} 
			set { 
				SetValue( "LoadAverage1Avg", value );
				this._LoadAverage1Avg = value; 
			} 
		}



		private  Nullable<Double> _LoadAverage1Max;

		[PropertyAttribute("LoadAverage1Max")] 
		public Nullable<Double> LoadAverage1Max { 
			get { 
				return this._LoadAverage1Max; 
			} 
			set { 
				SetValue( "LoadAverage1Max", value );
				this._LoadAverage1Max = value; 
			} 
		}



		private  Nullable<Double> _LoadAverage1Min;

		[PropertyAttribute("LoadAverage1Min")] 
		public Nullable<Double> LoadAverage1Min { 
			get { 
				return this._LoadAverage1Min; 
			} 
			set { 
				SetValue( "LoadAverage1Min", value );
				this._LoadAverage1Min = value; 
			} 
		}



		private  Nullable<Double> _LoadAverage5Avg;

		[PropertyAttribute("LoadAverage5Avg")] 
		public Nullable<Double> LoadAverage5Avg { 
			get { 
				return this._LoadAverage5Avg; 
			} 
			set { 
				SetValue( "LoadAverage5Avg", value );
				this._LoadAverage5Avg = value; 
			} 
		}



		private  Nullable<Double> _LoadAverage5Max;

		[PropertyAttribute("LoadAverage5Max")] 
		public Nullable<Double> LoadAverage5Max { 
			get { 
				return this._LoadAverage5Max; 
			} 
			set { 
				SetValue( "LoadAverage5Max", value );
				this._LoadAverage5Max = value; 
			} 
		}



		private  Nullable<Double> _LoadAverage5Min;

		[PropertyAttribute("LoadAverage5Min")] 
		public Nullable<Double> LoadAverage5Min { 
			get { 
				return this._LoadAverage5Min; 
			} 
			set { 
				SetValue( "LoadAverage5Min", value );
				this._LoadAverage5Min = value; 
			} 
		}



		private  Nullable<Int32> _NodeID;

		[PropertyAttribute("NodeID")] 
		public Nullable<Int32> NodeID { 
			get { 
				return this._NodeID; 
			} 
			set { 
				SetValue( "NodeID", value );
				this._NodeID = value; 
			} 
		}



		/// <summary>
		/// Maps to the TimeStampUTC column, the same column the ObservationTimestamp key uses.
		/// </summary>
		private  Nullable<DateTime> _TimeStamp;

		[PropertyAttribute("TimeStamp")] 
		public Nullable<DateTime> TimeStamp { 
			get { 
				return this._TimeStamp; 
			} 
			set { 
				SetValue( "TimeStamp", value );
				this._TimeStamp = value; 
			} 
		}



		/// <summary>
		/// Cache filled only by GetNode, and it stays null until that method runs. It holds plain
		/// objects, so AssociatedNode casts it back to Nodes.
		/// </summary>
		private  List<object> _Node;
		/// <summary>
		/// Single-valued navigation property that nothing in this class assigns, and GetNode leaves
		/// it untouched.
		/// </summary>
		[PropertyAttribute("Node", NavigationProperty = true)]
		public Nodes Node { get; set; }

		/// <summary>
		/// Builds a fresh list from the cache on every get, so adding to or removing from the
		/// returned list leaves the cache unchanged, while the Nodes items themselves are shared.
		/// </summary>
		[PropertyAttribute("AssociatedNode", NavigationPropertyCollection = true)] 
		public List<Nodes> AssociatedNode {
			get {
				var castItems = CastCollection<Nodes>(_Node);
				if (castItems != null) {
					return castItems.ToList();
				}				
				// Reached when the cast yields null instead of a sequence.
				return null;
			}
		}

		/// <summary>
		/// Replaces any earlier cache with a new query result each time it runs. For example, with
		/// a valid context but an empty Uri, it throws ArgumentNullException named Uri before any
		/// query runs, and the cache keeps its old contents.
		/// </summary>
		public List<Nodes> GetNode(SwisContext ctx) {
            	if (ctx == null) {
                	throw new ArgumentNullException("ctx");
            	}
            
			if (string.IsNullOrEmpty(Uri)) {
                	throw new ArgumentNullException("Uri");
            	}
            
			// Selects the nodes whose LoadAverageHistory navigation carries this sample's Uri, and
			// ToList runs the query at once, so the returned list and the cache hold the same
			// snapshot.
			List<Nodes> items = 
				(from p in ctx.Entity<Nodes>() 
					where p.LoadAverageHistory.Uri == Uri
						select p).ToList(); 
			// Stored as objects so that the one cache field can be read back through
			// CastCollection in AssociatedNode.
			_Node = CastCollection<object>(items); 
			return items;
		}


#region Static Methods
		public static LoadAverage Create(SwisContext db, LoadAverage entityToCreate) {
			return Create<LoadAverage>(db, "Orion.LoadAverage", entityToCreate);
		}

		public LoadAverage Create(SwisContext db) {
			// Passes this instance as the entity to create, under the same entity name as the
			// static overload.
			return Create<LoadAverage>(db, "Orion.LoadAverage", this);
		}

		public static LoadAverage Read(SwisContext db, string Uri) {
			return Read<LoadAverage>(db, Uri);
		}

		public LoadAverage Read(SwisContext db) {
			// Reads by this instance's Uri, so it needs no separate argument naming the row.
			return Read<LoadAverage>(db, this.Uri);
		}

		public static void Update(SwisContext db, LoadAverage entityToUpdate, string[] propertySet = null) {
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null) {
			SwisEntity.Update(db, this, propertySet);
		}

        public static void Delete(SwisContext db, LoadAverage entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, LoadAverage[] entitiesToDelete)
        {
            // The whole array goes to the helper in one call, and no element is checked here
            // first.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db) {
			SwisEntity.Delete(db, this);
		}
#endregion   
	}
}
