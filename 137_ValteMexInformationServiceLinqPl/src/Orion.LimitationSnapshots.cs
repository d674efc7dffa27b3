/*
 * Describes one limitation snapshot row as a queryable entity with five properties, each paired
 * with a column of dbo.LimitationSnapshots through the mapping built in the constructor. Every
 * setter reports the new value through SetValue and then stores it in its backing field. The
 * static and instance Create, Read, Update, Delete and BulkDelete members only forward to the
 * shared generic helpers, passing this type or its entity name.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
	using global::System;
	using global::System.Linq;
	using global::System.Linq.Expressions;
	using global::System.Collections.Generic;
	using ValteMex.InformationService.Linq;
	using ValteMex.InformationService.Linq.Plugins;
	using ValteMex.InformationService.Linq.Plugins.OLM.System;

	[EntityAttribute("Orion.LimitationSnapshots")]
	public  class LimitationSnapshots : Entity , ISwisEntity {

		public LimitationSnapshots() {
			// Keys are the names given in each PropertyAttribute and values are table-qualified
			// column names, so renaming a property means changing its key here as well to keep the
			// pairing.
			this.propertyMapping = new Dictionary<string,string> { 
				{ "EntityID", "dbo.LimitationSnapshots.EntityID" },
				{ "EntityType", "dbo.LimitationSnapshots.EntityType" },
				{ "EntityUri", "dbo.LimitationSnapshots.EntityUri" },
				{ "LimitationID", "dbo.LimitationSnapshots.LimitationID" },
				{ "LimitationSnapshotID", "dbo.LimitationSnapshots.LimitationSnapshotID" }
			};
		}


		private  Nullable<Int64> _EntityID;

		[PropertyAttribute("EntityID")] 
		public Nullable<Int64> EntityID { 
			get { 
				return this._EntityID; 
			} 
			set { 
				// SetValue runs before the field assignment, so while it executes the getter still
				// returns the previous value.
				SetValue( "EntityID", value );
				this._EntityID = value; 
			} 
		}



		private  String _EntityType;

		[PropertyAttribute("EntityType")] 
		public String EntityType { 
			get { 
				return this._EntityType; 
			} 
			set { 
				SetValue( "EntityType", value );
				this._EntityType = value; 
			} 
		}



		private  String _EntityUri;

		[PropertyAttribute("EntityUri")] 
		public String EntityUri { 
			get { 
				return this._EntityUri; 
			} 
			set { 
				SetValue( "EntityUri", value );
				this._EntityUri = value; 
			} 
		}



		private  Nullable<Int32> _LimitationID;

		[PropertyAttribute("LimitationID")] 
		public Nullable<Int32> LimitationID { 
			get { 
				return this._LimitationID; 
			} 
			set { 
				SetValue( "LimitationID", value );
				this._LimitationID = value; 
			} 
		}



		private  Nullable<Int64> _LimitationSnapshotID;

		[PropertyAttribute("LimitationSnapshotID")] 
		public Nullable<Int64> LimitationSnapshotID { 
			get { 
				return this._LimitationSnapshotID; 
			} 
			set { 
				SetValue( "LimitationSnapshotID", value );
				this._LimitationSnapshotID = value; 
			} 
		}



#region Static Methods
		public static LimitationSnapshots Create(SwisContext db, LimitationSnapshots entityToCreate) {
			// The entity name string passed here matches the EntityAttribute value on the class,
			// and the two are kept in step by hand.
			return Create<LimitationSnapshots>(db, "Orion.LimitationSnapshots", entityToCreate);
		}

		public LimitationSnapshots Create(SwisContext db) {
			return Create<LimitationSnapshots>(db, "Orion.LimitationSnapshots", this);
		}

		public static LimitationSnapshots Read(SwisContext db, string Uri) {
			return Read<LimitationSnapshots>(db, Uri);
		}

		public LimitationSnapshots Read(SwisContext db) {
			// Looks the row up by this instance's inherited Uri, not by any of its ID properties.
			return Read<LimitationSnapshots>(db, this.Uri);
		}

		/// <summary>
		/// A null propertySet is the default and is handed on unchanged, so SwisEntity.Update alone
		/// decides what an absent set means.
		/// </summary>
		public static void Update(SwisContext db, LimitationSnapshots entityToUpdate, string[] propertySet = null) {
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null) {
			SwisEntity.Update(db, this, propertySet);
		}

        public static void Delete(SwisContext db, LimitationSnapshots entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, LimitationSnapshots[] entitiesToDelete)
        {
            // Hands the whole array over in one call instead of looping over Delete, and passes it
            // through without any check for null or empty.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db) {
			SwisEntity.Delete(db, this);
		}
#endregion   
	}
}
