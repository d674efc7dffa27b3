/*
 * Describes a log entity with a row-version byte array, a numeric severity, a severity name and a
 * timestamp. Three of the four properties send new values through SetValue before storing them,
 * while ObservationSeverityName is a plain auto-property marked ReadOnly. The mapping dictionary
 * is empty, and the closing region forwards create, read, update and delete calls to the generic
 * helpers.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
	using global::System;
	using global::System.Linq;
	using global::System.Linq.Expressions;
	using global::System.Collections.Generic;
	using ValteMex.InformationService.Linq;
	using ValteMex.InformationService.Linq.Plugins;
	using ValteMex.InformationService.Linq.Plugins.OLM.System;

	[EntityAttribute("Orion.LogEntity")]
	public  class LogEntity : Entity , ISwisEntity {

		public LogEntity() {
			// Left empty, so none of the four properties gets a column entry here.
			this.propertyMapping = new Dictionary<string,string> { 
			};
		}


		private byte[] _ObservationRowVersion;

		[PropertyAttribute("ObservationRowVersion")] 
		public byte[] ObservationRowVersion { 
			get { 
				return this._ObservationRowVersion; 
			} 
			// The array reference is stored as given, so later changes to the caller's array show
			// through this property.
			set { 
				SetValue( "ObservationRowVersion", value );
				this._ObservationRowVersion = value; 
			} 
		}



		/// <summary>
		/// A nullable byte, so the severity ranges from 0 to 255 or is null.
		/// </summary>
		private  Nullable<Byte> _ObservationSeverity;

		[PropertyAttribute("ObservationSeverity")] 
		public Nullable<Byte> ObservationSeverity { 
			get { 
				return this._ObservationSeverity; 
			} 
			set { 
				SetValue( "ObservationSeverity", value );
				this._ObservationSeverity = value; 
			} 
		}



		/// <summary>
		/// Has no backing field and no SetValue call, so assigning it bypasses SetValue, unlike the
		/// other setters.
		/// </summary>
		[PropertyAttribute("ObservationSeverityName", ReadOnly = true)] 
		public String ObservationSeverityName { get; set; }

		private  Nullable<DateTime> _ObservationTimestamp;

		[PropertyAttribute("ObservationTimestamp")] 
		public Nullable<DateTime> ObservationTimestamp { 
			get { 
				return this._ObservationTimestamp; 
			} 
			set { 
				SetValue( "ObservationTimestamp", value );
				this._ObservationTimestamp = value; 
			} 
		}



#region Static Methods
		public static LogEntity Create(SwisContext db, LogEntity entityToCreate) {
			// The entity name passed here matches the EntityAttribute value on the class.
			return Create<LogEntity>(db, "Orion.LogEntity", entityToCreate);
		}

		public LogEntity Create(SwisContext db) {
			return Create<LogEntity>(db, "Orion.LogEntity", this);
		}

		public static LogEntity Read(SwisContext db, string Uri) {
			return Read<LogEntity>(db, Uri);
		}

		public LogEntity Read(SwisContext db) {
			return Read<LogEntity>(db, this.Uri);
		}

		public static void Update(SwisContext db, LogEntity entityToUpdate, string[] propertySet = null) {
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null) {
			SwisEntity.Update(db, this, propertySet);
		}

        public static void Delete(SwisContext db, LogEntity entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, LogEntity[] entitiesToDelete)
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
