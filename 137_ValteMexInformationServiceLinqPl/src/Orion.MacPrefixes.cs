/*
 * Describes one MAC prefix record with its organization and vendor, keyed by the MacPrefix string,
 * with each property mapped to a column of dbo.MacPrefixes. Setters pass new values to SetValue
 * before storing them. The static and instance members at the end forward create, read, update and
 * delete calls to the generic helpers.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
	using global::System;
	using global::System.Linq;
	using global::System.Linq.Expressions;
	using global::System.Collections.Generic;
	using ValteMex.InformationService.Linq;
	using ValteMex.InformationService.Linq.Plugins;
	using ValteMex.InformationService.Linq.Plugins.OLM.System;

	[EntityAttribute("Orion.MacPrefixes")]
	public  class MacPrefixes : Entity , ISwisEntity {

		public MacPrefixes() {
			// The three keys match the property names exactly, and each value is the
			// table-qualified column of the same name.
			this.propertyMapping = new Dictionary<string,string> { 
				{ "MacPrefix", "dbo.MacPrefixes.MacPrefix" },
				{ "Organization", "dbo.MacPrefixes.Organization" },
				{ "Vendor", "dbo.MacPrefixes.Vendor" }
			};
		}


		private  String _MacPrefix;

		/// <summary>
		/// A string key, unlike the numeric keys of the other keyed entities here, and the setter
		/// stores any string, including null, without checking its format.
		/// </summary>
		[PropertyAttribute("MacPrefix", Key = true)] 
		public String MacPrefix { 
			get { 
				return this._MacPrefix; 
			} 
			set { 
				SetValue( "MacPrefix", value );
				this._MacPrefix = value; 
			} 
		}



		private  String _Organization;

		[PropertyAttribute("Organization")] 
		public String Organization { 
			get { 
				return this._Organization; 
			} 
			set { 
				SetValue( "Organization", value );
				this._Organization = value; 
			} 
		}



		private  String _Vendor;

		[PropertyAttribute("Vendor")] 
		public String Vendor { 
			get { 
				return this._Vendor; 
			} 
			set { 
				SetValue( "Vendor", value );
				this._Vendor = value; 
			} 
		}



#region Static Methods
		public static MacPrefixes Create(SwisContext db, MacPrefixes entityToCreate) {
			return Create<MacPrefixes>(db, "Orion.MacPrefixes", entityToCreate);
		}

		public MacPrefixes Create(SwisContext db) {
			return Create<MacPrefixes>(db, "Orion.MacPrefixes", this);
		}

		public static MacPrefixes Read(SwisContext db, string Uri) {
			// Looks the record up by Uri rather than by MacPrefix, even though MacPrefix is the
			// key.
			return Read<MacPrefixes>(db, Uri);
		}

		public MacPrefixes Read(SwisContext db) {
			return Read<MacPrefixes>(db, this.Uri);
		}

		public static void Update(SwisContext db, MacPrefixes entityToUpdate, string[] propertySet = null) {
			// propertySet defaults to null and reaches the helper unchanged.
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null) {
			SwisEntity.Update(db, this, propertySet);
		}

        public static void Delete(SwisContext db, MacPrefixes entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, MacPrefixes[] entitiesToDelete)
        {
            // The whole array goes to the helper in one call, with no check on its elements here.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db) {
			SwisEntity.Delete(db, this);
		}
#endregion   
	}
}
