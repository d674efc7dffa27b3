namespace ValteMex.InformationService.Linq.Plugins.Core.System
{    
	/// <summary>
	/// Maps one running query reported by the service as the System.ActiveQuery entity. It inherits
	/// the Entity members such as Uri, which the instance Read uses.
	/// </summary>
	[EntityAttribute("System.ActiveQuery")]
    public class ActiveQuery : Entity, ISwisEntity
    {
		private string _ApplicationTag;
		private string _ClientSessionID;
		private string _CommandText;
		private double? _ElapsedMs;
		private string _Host;
		private string _Login;
		private long? _RowsCount;
		private string _SessionID;
		private global::System.DateTime? _StartTime;
		private string _Status;
		private long? _TooplesCount;

		public ActiveQuery()
		{
            // This assignment runs after the Entity constructor and replaces its dictionary, so
            // the map holds only these eleven entries, each prefixed with System.ActiveQuery. For
            // example, ElapsedMs maps to System.ActiveQuery.ElapsedMs. A property added here
            // without an entry is absent from the map.
            propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
				{"ApplicationTag", "System.ActiveQuery.ApplicationTag"},
				{"ClientSessionID", "System.ActiveQuery.ClientSessionID"},
				{"CommandText", "System.ActiveQuery.CommandText"},
				{"ElapsedMs", "System.ActiveQuery.ElapsedMs"},
				{"Host", "System.ActiveQuery.Host"},
				{"Login", "System.ActiveQuery.Login"},
				{"RowsCount", "System.ActiveQuery.RowsCount"},
				{"SessionID", "System.ActiveQuery.SessionID"},
				{"StartTime", "System.ActiveQuery.StartTime"},
				{"Status", "System.ActiveQuery.Status"},
				{"TooplesCount", "System.ActiveQuery.TooplesCount"},
            };
		}

        /// <summary>
        ///  Gets or sets the Application tag.
		/// </summary>
		[PropertyAttribute("ApplicationTag")]
		public string ApplicationTag 
		{ 
			get
			{
				return _ApplicationTag;
			}
			set 
			{ 
                // SetValue gets the same name as the PropertyAttribute above, so keep the two
                // strings identical when renaming. The getter reads only the field, so both steps
                // must run together.
                SetValue("ApplicationTag", value);
				_ApplicationTag = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Client session ID.
		/// </summary>
		[PropertyAttribute("ClientSessionID")]
		public string ClientSessionID 
		{ 
			get
			{
				return _ClientSessionID;
			}
			set 
			{ 
                SetValue("ClientSessionID", value);
				_ClientSessionID = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Command text.
		/// </summary>
		[PropertyAttribute("CommandText")]
		public string CommandText 
		{ 
			get
			{
				return _CommandText;
			}
			set 
			{ 
                SetValue("CommandText", value);
				_CommandText = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Time in miliseconds from the beginning of query.
		/// </summary>
		[PropertyAttribute("ElapsedMs")]
		public double? ElapsedMs 
		{ 
			get
			{
				return _ElapsedMs;
			}
			set 
			{ 
                SetValue("ElapsedMs", value);
				_ElapsedMs = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Host name.
		/// </summary>
		[PropertyAttribute("Host")]
		public string Host 
		{ 
			get
			{
				return _Host;
			}
			set 
			{ 
                SetValue("Host", value);
				_Host = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Login name.
		/// </summary>
		[PropertyAttribute("Login")]
		public string Login 
		{ 
			get
			{
				return _Login;
			}
			set 
			{ 
                SetValue("Login", value);
				_Login = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Rows scanned count.
		/// </summary>
		[PropertyAttribute("RowsCount")]
		public long? RowsCount 
		{ 
			get
			{
				return _RowsCount;
			}
			set 
			{ 
                SetValue("RowsCount", value);
				_RowsCount = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Session ID.
		/// </summary>
		[PropertyAttribute("SessionID", Key=true)]
		public string SessionID 
		{ 
			get
			{
				return _SessionID;
			}
			set 
			{ 
                // SessionID is the declared key, but the instance Read below looks up by Uri
                // rather than by this value.
                SetValue("SessionID", value);
				_SessionID = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Query start time.
		/// </summary>
		[PropertyAttribute("StartTime")]
		public global::System.DateTime? StartTime 
		{ 
			get
			{
				return _StartTime;
			}
			set 
			{ 
                SetValue("StartTime", value);
				_StartTime = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Query status.
		/// </summary>
		[PropertyAttribute("Status")]
		public string Status 
		{ 
			get
			{
				return _Status;
			}
			set 
			{ 
                SetValue("Status", value);
				_Status = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Tuples processed count.
		/// </summary>
		[PropertyAttribute("TooplesCount")]
		public long? TooplesCount 
		{ 
			get
			{
				return _TooplesCount;
			}
			set 
			{ 
                SetValue("TooplesCount", value);
				_TooplesCount = value; 
			} 
		}
        
        #region Invoke methods

		/// <summary>
		/// Cancel all queries with specified Client Session ID 
		/// <para /> System.ActiveQuery CancelByClientSessionID ( string clientSessionID ) 
		/// </summary>
		public static T CancelByClientSessionID< T > ( SwisContext db , params object[] parameters)
		{
			// Arguments are forwarded untouched and in order. Per the signature above, the service
			// expects a single client session ID string.
			return SwisEntity.Invoke<T>( db, "System.ActiveQuery", "CancelByClientSessionID", parameters);
		}

		/// <summary>
		/// Cancel all queries with specified Client Session ID 
		/// <para /> System.ActiveQuery CancelByClientSessionID ( string clientSessionID ) 
		/// </summary>
		public static void CancelByClientSessionID ( SwisContext db , params object[] parameters)
		{
			// This makes the same call with the result typed as object and discarded.
			SwisEntity.Invoke<object>( db, "System.ActiveQuery", "CancelByClientSessionID", parameters);
		}


		#endregion

        #region Static CRUD methods

        public static ActiveQuery Create(SwisContext db, ActiveQuery entityToCreate)
        {
			// The service type name is fixed here, so a derived instance passed in is still
			// created as System.ActiveQuery.
			return SwisEntity.Create<ActiveQuery>(db, "System.ActiveQuery", entityToCreate);
        }

        public ActiveQuery Create(SwisContext db)
        {
			return SwisEntity.Create<ActiveQuery>(db, "System.ActiveQuery", this);
        }

        public static ActiveQuery Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<ActiveQuery>(db, Uri);
        }

        public ActiveQuery Read(SwisContext db)
        {
            return SwisEntity.Read<ActiveQuery>(db, Uri);
        }

        public static void Update(SwisContext db, ActiveQuery entityToUpdate, string[] propertySet = null)
        {
			SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
			SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, ActiveQuery entityToDelete)
        {
           SwisEntity.Delete(db, entityToDelete);
        }


		public static void BulkDelete(SwisContext db, ActiveQuery[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
		


        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }

        #endregion        
    }

}
