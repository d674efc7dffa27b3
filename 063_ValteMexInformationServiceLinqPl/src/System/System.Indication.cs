namespace ValteMex.InformationService.Linq.Plugins.Core.System
{    
	/// <summary>
	/// A service indication keyed by IndicationID, with account, sequence number and time. New ones
	/// are reported through ReportIndication.
	/// </summary>
	[EntityAttribute("System.Indication")]
    public class Indication : Entity, ISwisEntity
    {
		private string _AccountID;
		private string _IndicationID;
		private long? _IndicationSequence;
		private global::System.DateTime? _IndicationTime;

		public Indication()
		{
            // The map is left empty, so it replaces the Entity map and none of the four properties
            // below get a qualified name entry.
            propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
            };
		}

        /// <summary>
        ///  Gets or sets the Account identification.
		/// </summary>
		[PropertyAttribute("AccountID")]
		public string AccountID 
		{ 
			get
			{
				return _AccountID;
			}
			set 
			{ 
                SetValue("AccountID", value);
				_AccountID = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Indication identification.
		/// </summary>
		[PropertyAttribute("IndicationID", Key=true)]
		public string IndicationID 
		{ 
			get
			{
				return _IndicationID;
			}
			set 
			{ 
                SetValue("IndicationID", value);
				_IndicationID = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Inidcation sequence number.
		/// </summary>
		[PropertyAttribute("IndicationSequence")]
		public long? IndicationSequence 
		{ 
			get
			{
				// This is a nullable long, so an unset sequence stays distinct from zero.
				return _IndicationSequence;
			}
			set 
			{ 
                SetValue("IndicationSequence", value);
				_IndicationSequence = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Indication time.
		/// </summary>
		[PropertyAttribute("IndicationTime")]
		public global::System.DateTime? IndicationTime 
		{ 
			get
			{
				return _IndicationTime;
			}
			set 
			{ 
                SetValue("IndicationTime", value);
				_IndicationTime = value; 
			} 
		}
        
        #region Invoke methods

		/// <summary>
		/// Report new indication for SWIS entity 
		/// <para /> System.Indication ReportIndication ( string accountId , string indicationId , enum indicationFlags , enum indicationType , string message , string sourceInstanceUri ) 
		/// </summary>
		public static T ReportIndication< T > ( SwisContext db , params object[] parameters)
		{
			// Arguments go through unchecked and in order. Per the signature above, that order is
			// accountId, indicationId, indicationFlags, indicationType, message,
			// sourceInstanceUri, so swapping two strings changes their meaning without any error
			// here.
			return SwisEntity.Invoke<T>( db, "System.Indication", "ReportIndication", parameters);
		}

		/// <summary>
		/// Report new indication for SWIS entity 
		/// <para /> System.Indication ReportIndication ( string accountId , string indicationId , enum indicationFlags , enum indicationType , string message , string sourceInstanceUri ) 
		/// </summary>
		public static void ReportIndication ( SwisContext db , params object[] parameters)
		{
			// This makes the same call with an object result that is discarded.
			SwisEntity.Invoke<object>( db, "System.Indication", "ReportIndication", parameters);
		}


		#endregion

        #region Static CRUD methods

        public static Indication Create(SwisContext db, Indication entityToCreate)
        {
			return SwisEntity.Create<Indication>(db, "System.Indication", entityToCreate);
        }

        public Indication Create(SwisContext db)
        {
			return SwisEntity.Create<Indication>(db, "System.Indication", this);
        }

        public static Indication Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Indication>(db, Uri);
        }

        public Indication Read(SwisContext db)
        {
            // This looks up by the inherited Uri, not by IndicationID.
            return SwisEntity.Read<Indication>(db, Uri);
        }

        public static void Update(SwisContext db, Indication entityToUpdate, string[] propertySet = null)
        {
			SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
			SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, Indication entityToDelete)
        {
           SwisEntity.Delete(db, entityToDelete);
        }


		public static void BulkDelete(SwisContext db, Indication[] entitiesToDelete)
        {
            // The array goes to SwisEntity unchanged; null or empty input is not checked here.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
		


        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }

        #endregion        
    }

}
