/*
 * Describes one limitation type as a queryable entity with eleven properties, from the Advanced
 * and System characters through the Table name. Unlike the other mappings in these files, each
 * property maps to a bare column name with no table prefix. LimitationTypeID is the only property
 * marked as key. Setters pass each new value to SetValue before storing it, and the region at the
 * end forwards create, read, update and delete calls to the generic helpers.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
	using global::System;
	using global::System.Linq;
	using global::System.Linq.Expressions;
	using global::System.Collections.Generic;
	using ValteMex.InformationService.Linq;
	using ValteMex.InformationService.Linq.Plugins;
	using ValteMex.InformationService.Linq.Plugins.OLM.System;

	[EntityAttribute("Orion.LimitationTypes")]
	public  class LimitationTypes : Entity , ISwisEntity {

		public LimitationTypes() {
			// Each key and its value are the same string, so property names and column names are
			// identical for this entity.
			this.propertyMapping = new Dictionary<string,string> { 
				{ "Advanced", "Advanced" },
				{ "Description", "Description" },
				{ "EntityType", "EntityType" },
				{ "Field", "Field" },
				{ "IsGroupOfEntity", "IsGroupOfEntity" },
				{ "IsSwisLimitation", "IsSwisLimitation" },
				{ "LimitationTypeID", "LimitationTypeID" },
				{ "Method", "Method" },
				{ "Name", "Name" },
				{ "System", "System" },
				{ "Table", "Table" }
			};
		}


		/// <summary>
		/// Holds a single character or null, and the setter accepts any character without checking
		/// it.
		/// </summary>
		private  Nullable<Char> _Advanced;

		[PropertyAttribute("Advanced")] 
		public Nullable<Char> Advanced { 
			get { 
				return this._Advanced; 
			} 
			set { 
				SetValue( "Advanced", value );
				this._Advanced = value; 
			} 
		}



		private  String _Description;

		[PropertyAttribute("Description")] 
		public String Description { 
			get { 
				return this._Description; 
			} 
			set { 
				SetValue( "Description", value );
				this._Description = value; 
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



		private  String _Field;

		[PropertyAttribute("Field")] 
		public String Field { 
			get { 
				return this._Field; 
			} 
			set { 
				SetValue( "Field", value );
				this._Field = value; 
			} 
		}



		private  Nullable<Boolean> _IsGroupOfEntity;

		[PropertyAttribute("IsGroupOfEntity")] 
		public Nullable<Boolean> IsGroupOfEntity { 
			get { 
				return this._IsGroupOfEntity; 
			} 
			set { 
				SetValue( "IsGroupOfEntity", value );
				this._IsGroupOfEntity = value; 
			} 
		}



		private  Nullable<Boolean> _IsSwisLimitation;

		[PropertyAttribute("IsSwisLimitation")] 
		public Nullable<Boolean> IsSwisLimitation { 
			get { 
				return this._IsSwisLimitation; 
			} 
			set { 
				SetValue( "IsSwisLimitation", value );
				this._IsSwisLimitation = value; 
			} 
		}



		private  Nullable<Int32> _LimitationTypeID;

		/// <summary>
		/// Key = true marks LimitationTypeID as the identifying property, and it is the only
		/// property in this class that carries it.
		/// </summary>
		[PropertyAttribute("LimitationTypeID", Key = true)] 
		public Nullable<Int32> LimitationTypeID { 
			get { 
				return this._LimitationTypeID; 
			} 
			set { 
				SetValue( "LimitationTypeID", value );
				this._LimitationTypeID = value; 
			} 
		}



		private  String _Method;

		[PropertyAttribute("Method")] 
		public String Method { 
			get { 
				return this._Method; 
			} 
			set { 
				SetValue( "Method", value );
				this._Method = value; 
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



		/// <summary>
		/// Within this class a bare System name binds to this property, so any code added here that
		/// needs the System namespace has to qualify it with global:: as the using directives do.
		/// </summary>
		private  Nullable<Char> _System;

		[PropertyAttribute("System")] 
		public Nullable<Char> System { 
			get { 
				return this._System; 
			} 
			set { 
				SetValue( "System", value );
				this._System = value; 
			} 
		}



		private  String _Table;

		[PropertyAttribute("Table")] 
		public String Table { 
			get { 
				return this._Table; 
			} 
			set { 
				SetValue( "Table", value );
				this._Table = value; 
			} 
		}



#region Static Methods
		public static LimitationTypes Create(SwisContext db, LimitationTypes entityToCreate) {
			// Passes the entity name that matches the EntityAttribute above, and returns whatever
			// the generic helper gives back.
			return Create<LimitationTypes>(db, "Orion.LimitationTypes", entityToCreate);
		}

		public LimitationTypes Create(SwisContext db) {
			return Create<LimitationTypes>(db, "Orion.LimitationTypes", this);
		}

		public static LimitationTypes Read(SwisContext db, string Uri) {
			// The lookup goes by Uri, so LimitationTypeID plays no part in reading.
			return Read<LimitationTypes>(db, Uri);
		}

		public LimitationTypes Read(SwisContext db) {
			return Read<LimitationTypes>(db, this.Uri);
		}

		public static void Update(SwisContext db, LimitationTypes entityToUpdate, string[] propertySet = null) {
			// propertySet defaults to null and is passed through unchanged, so the helper decides
			// what an absent list means.
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null) {
			SwisEntity.Update(db, this, propertySet);
		}

        public static void Delete(SwisContext db, LimitationTypes entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, LimitationTypes[] entitiesToDelete)
        {
            // The whole array goes to the helper in one call, and no element is checked here
            // first.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db) {
			// Deletes by this instance's own state, so it needs no separate argument naming the
			// row.
			SwisEntity.Delete(db, this);
		}
#endregion   
	}
}
