/*
 * Describes a maintenance plan with a name, reason, account, enabled and favorite flags, a polling
 * choice and unmanage and remanage dates, keyed by ID and mapped to dbo.MaintenancePlans. It can
 * also load the assignments that belong to it. GetAssignments queries the
 * MaintenancePlanAssignment rows whose Plan has this plan's Uri and caches them in a private list,
 * and AssociatedAssignments returns that cache as a new typed list. AssociatedAssignments never
 * queries on its own, so GetAssignments has to run first. The closing region forwards create,
 * read, update and delete calls to the generic helpers.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
	using global::System;
	using global::System.Linq;
	using global::System.Linq.Expressions;
	using global::System.Collections.Generic;
	using ValteMex.InformationService.Linq;
	using ValteMex.InformationService.Linq.Plugins;
	using ValteMex.InformationService.Linq.Plugins.OLM.System;

	[EntityAttribute("Orion.MaintenancePlan")]
	public  class MaintenancePlan : Entity , ISwisEntity {

		public MaintenancePlan() {
			// DisplayName and Name both map to the Name column, but only Name has a property in
			// this class.
			this.propertyMapping = new Dictionary<string,string> { 
				{ "AccountID", "dbo.MaintenancePlans.AccountID" },
				{ "DisplayName", "dbo.MaintenancePlans.Name" },
				{ "Enabled", "dbo.MaintenancePlans.Enabled" },
				{ "Favorite", "dbo.MaintenancePlans.Favorite" },
				{ "ID", "dbo.MaintenancePlans.ID" },
				{ "KeepPolling", "dbo.MaintenancePlans.KeepPolling" },
				{ "Name", "dbo.MaintenancePlans.Name" },
				{ "Reason", "dbo.MaintenancePlans.Reason" },
				{ "RemanageDate", "dbo.MaintenancePlans.RemanageDate" },
				{ "UnmanageDate", "dbo.MaintenancePlans.UnmanageDate" }
			};
		}


		private  String _AccountID;

		[PropertyAttribute("AccountID")] 
		public String AccountID { 
			get { 
				return this._AccountID; 
			} 
			set { 
				SetValue( "AccountID", value );
				this._AccountID = value; 
			} 
		}



		private  Nullable<Boolean> _Enabled;

		[PropertyAttribute("Enabled")] 
		public Nullable<Boolean> Enabled { 
			get { 
				return this._Enabled; 
			} 
			set { 
				SetValue( "Enabled", value );
				this._Enabled = value; 
			} 
		}



		private  Nullable<Boolean> _Favorite;

		[PropertyAttribute("Favorite")] 
		public Nullable<Boolean> Favorite { 
			get { 
				return this._Favorite; 
			} 
			set { 
				SetValue( "Favorite", value );
				this._Favorite = value; 
			} 
		}



		private  Nullable<Int32> _ID;

		/// <summary>
		/// The only property marked Key = true, and it is nullable, so an unsaved plan can carry no
		/// ID at all.
		/// </summary>
		[PropertyAttribute("ID", Key = true)] 
		public Nullable<Int32> ID { 
			get { 
				return this._ID; 
			} 
			set { 
				SetValue( "ID", value );
				this._ID = value; 
			} 
		}



		private  Nullable<Boolean> _KeepPolling;

		[PropertyAttribute("KeepPolling")] 
		public Nullable<Boolean> KeepPolling { 
			get { 
				return this._KeepPolling; 
			} 
			set { 
				SetValue( "KeepPolling", value );
				this._KeepPolling = value; 
			} 
		}



		private  String _Name;

		[PropertyAttribute("Name")] 
		public String Name { 
			get { 
				return this._Name; 
			} 
			set { 
				SetValue( "Name", value );
				this._Name = value; 
			} 
		}



		private  String _Reason;

		[PropertyAttribute("Reason")] 
		public String Reason { 
			get { 
				return this._Reason; 
			} 
			set { 
				SetValue( "Reason", value );
				this._Reason = value; 
			} 
		}



		/// <summary>
		/// The setters accept any combination of RemanageDate and UnmanageDate, including null or a
		/// remanage date earlier than the unmanage date.
		/// </summary>
		private  Nullable<DateTime> _RemanageDate;

		[PropertyAttribute("RemanageDate")] 
		public Nullable<DateTime> RemanageDate { 
			get { 
				return this._RemanageDate; 
			} 
			set { 
				SetValue( "RemanageDate", value );
				this._RemanageDate = value; 
			} 
		}



		private  Nullable<DateTime> _UnmanageDate;

		[PropertyAttribute("UnmanageDate")] 
		public Nullable<DateTime> UnmanageDate { 
			get { 
				return this._UnmanageDate; 
			} 
			set { 
				SetValue( "UnmanageDate", value );
				this._UnmanageDate = value; 
			} 
		}



		/// <summary>
		/// Cache filled only by GetAssignments, and it stays null until that method runs. It holds
		/// plain objects that AssociatedAssignments casts back.
		/// </summary>
		private  List<object> _Assignments;
		/// <summary>
		/// Single-valued navigation property that GetAssignments does not set, since that method
		/// fills only the cache above.
		/// </summary>
		[PropertyAttribute("Assignments", NavigationProperty = true)]
		public MaintenancePlanAssignment Assignments { get; set; }

		/// <summary>
		/// Returns a new list on every get, so changing the returned list leaves the cache
		/// unchanged, while the assignment objects themselves are shared.
		/// </summary>
		[PropertyAttribute("AssociatedAssignments", NavigationPropertyCollection = true)] 
		public List<MaintenancePlanAssignment> AssociatedAssignments {
			get {
				var castItems = CastCollection<MaintenancePlanAssignment>(_Assignments);
				if (castItems != null) {
					return castItems.ToList();
				}				
				// Reached when the cast of the cache yields null instead of a sequence.
				return null;
			}
		}

		/// <summary>
		/// Replaces any earlier cache each time it runs. A null context throws
		/// ArgumentNullException named ctx, and a null or empty Uri throws one named Uri, both
		/// before any query and with the cache left as it was.
		/// </summary>
		public List<MaintenancePlanAssignment> GetAssignments(SwisContext ctx) {
            	if (ctx == null) {
                	throw new ArgumentNullException("ctx");
            	}
            
			if (string.IsNullOrEmpty(Uri)) {
                	throw new ArgumentNullException("Uri");
            	}
            
			// Matches assignments by their Plan navigation's Uri, and ToList runs the query
			// immediately, so the result does not change if data changes later.
			List<MaintenancePlanAssignment> items = 
				(from p in ctx.Entity<MaintenancePlanAssignment>() 
					where p.Plan.Uri == Uri
						select p).ToList(); 
			// Stored as objects so that the single cache field can be read back through
			// CastCollection by AssociatedAssignments.
			_Assignments = CastCollection<object>(items); 
			return items;
		}


#region Static Methods
		public static MaintenancePlan Create(SwisContext db, MaintenancePlan entityToCreate) {
			return Create<MaintenancePlan>(db, "Orion.MaintenancePlan", entityToCreate);
		}

		public MaintenancePlan Create(SwisContext db) {
			// Creates the plan from this instance's current property values under the same entity
			// name as the static overload.
			return Create<MaintenancePlan>(db, "Orion.MaintenancePlan", this);
		}

		public static MaintenancePlan Read(SwisContext db, string Uri) {
			return Read<MaintenancePlan>(db, Uri);
		}

		public MaintenancePlan Read(SwisContext db) {
			// Reads by this instance's Uri, not by its ID key.
			return Read<MaintenancePlan>(db, this.Uri);
		}

		public static void Update(SwisContext db, MaintenancePlan entityToUpdate, string[] propertySet = null) {
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null) {
			SwisEntity.Update(db, this, propertySet);
		}

        public static void Delete(SwisContext db, MaintenancePlan entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, MaintenancePlan[] entitiesToDelete)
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
