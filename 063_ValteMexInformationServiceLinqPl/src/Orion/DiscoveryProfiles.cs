/*
 * Represents one Orion.DiscoveryProfiles record as a typed object. Each scalar property keeps a
 * private backing field and also passes every assignment to the inherited SetValue before storing
 * it. The constructor fills the inherited propertyMapping with one entry per scalar property,
 * pairing the property name with a dbo.DiscoveryProfiles column string. Related logs arrive in two
 * ways: through the Logs navigation property, or through GetLogs, which queries them via a
 * SwisContext and caches the result for AssociatedLogs to return later. The static and instance
 * Create, Read, Update and Delete methods forward to SwisEntity, passing either the given entity
 * or this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    
    /// <summary>
    /// Contains the discovery profile configurations for discovery jobs.
    /// </summary>
    [Entity("Orion.DiscoveryProfiles")]
    public class DiscoveryProfiles : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        /// <summary>
        /// Runs for every new instance, so each object carries its own mapping dictionary rather
        /// than sharing one.
        /// </summary>
        public DiscoveryProfiles()
        {
            // Each scalar property declared below has exactly one entry here, keyed by the same
            // name its Property attribute uses. The two navigation members, Logs and
            // AssociatedLogs, have no entry. A new scalar property would need a matching key added
            // here to sit alongside the others. The trailing comma before the closing brace is
            // allowed in a C# collection initializer.
            propertyMapping = new Dictionary<string, string> { 
                {"Active", "dbo.DiscoveryProfiles.Active"},
                {"CronSchedule", "dbo.DiscoveryProfiles.CronSchedule"},
                {"Description", "dbo.DiscoveryProfiles.Description"},
                {"DuplicateNodes", "dbo.DiscoveryProfiles.DuplicateNodes"},
                {"EngineID", "dbo.DiscoveryProfiles.EngineID"},
                {"HopCount", "dbo.DiscoveryProfiles.HopCount"},
                {"ImportDownInterface", "dbo.DiscoveryProfiles.ImportDownInterface"},
                {"ImportShutdownInterface", "dbo.DiscoveryProfiles.ImportShutdownInterface"},
                {"ImportUpInterface", "dbo.DiscoveryProfiles.ImportUpInterface"},
                {"IsAutoImport", "dbo.DiscoveryProfiles.IsAutoImport"},
                {"IsHidden", "dbo.DiscoveryProfiles.IsHidden"},
                {"JobID", "dbo.DiscoveryProfiles.JobID"},
                {"JobTimeout", "dbo.DiscoveryProfiles.JobTimeout"},
                {"LastRun", "dbo.DiscoveryProfiles.LastRun"},
                {"Name", "dbo.DiscoveryProfiles.Name"},
                {"ProfileID", "dbo.DiscoveryProfiles.ProfileID"},
                {"RepeatInterval", "dbo.DiscoveryProfiles.RepeatInterval"},
                {"RunTimeInSeconds", "dbo.DiscoveryProfiles.RunTimeInSeconds"},
                {"SIPPort", "dbo.DiscoveryProfiles.SIPPort"},
                {"SNMPRetries", "dbo.DiscoveryProfiles.SNMPRetries"},
                {"SNMPTimeout", "dbo.DiscoveryProfiles.SNMPTimeout"},
                {"ScheduleRunAtTime", "dbo.DiscoveryProfiles.ScheduleRunAtTime"},
                {"ScheduleRunFrequency", "dbo.DiscoveryProfiles.ScheduleRunFrequency"},
                {"SearchTimeout", "dbo.DiscoveryProfiles.SearchTimeout"},
                {"SelectionMethod", "dbo.DiscoveryProfiles.SelectionMethod"},
                {"SnmpPort", "dbo.DiscoveryProfiles.SnmpPort"},
                {"Status", "dbo.DiscoveryProfiles.Status"},
                {"StatusDescription", "dbo.DiscoveryProfiles.StatusDescription"},
                
            };
        }
        
        /// <summary>
        /// Every value-type property in this class is Nullable, so a record can hold null for any
        /// of them. Only Name, Description, CronSchedule and StatusDescription are reference-typed
        /// strings.
        /// </summary>
        private Nullable<Boolean> _Active;
        /// <summary>
        /// Boolean value indicating whether the discovery profile is active or not.
        /// </summary>
        [Property("Active")]
        public Nullable<Boolean> Active
        {
            get		
            { 
                return this._Active;
            }
            // Every setter in this class follows the same order. SetValue receives the new value
            // first, and only then is the backing field overwritten. The getter returns the field
            // directly and never reads back through the base class.
            set	
            {
                this.SetValue("Active", value);
                _Active = value;
            }
        }
        
        private String _CronSchedule;
        /// <summary>
        /// CronSchedule is shown in human-readable format on the front end and stored in database.
        /// </summary>
        [Property("CronSchedule")]
        public String CronSchedule
        {
            get		
            { 
                return this._CronSchedule;
            }
            set	
            {
                this.SetValue("CronSchedule", value);
                _CronSchedule = value;
            }
        }
        
        private String _Description;
        /// <summary>
        /// Description entered while creating the Discovery Profile.
        /// </summary>
        [Property("Description")]
        public String Description
        {
            get		
            { 
                return this._Description;
            }
            set	
            {
                this.SetValue("Description", value);
                _Description = value;
            }
        }
        
        private Nullable<Boolean> _DuplicateNodes;
        /// <summary>
        /// Boolean value indicating whether the discovered node appears multiple times or not.
        /// </summary>
        [Property("DuplicateNodes")]
        public Nullable<Boolean> DuplicateNodes
        {
            get		
            { 
                return this._DuplicateNodes;
            }
            set	
            {
                this.SetValue("DuplicateNodes", value);
                _DuplicateNodes = value;
            }
        }
        
        private Nullable<Int32> _EngineID;
        /// <summary>
        /// EngineId.
        /// </summary>
        [Property("EngineID")]
        public Nullable<Int32> EngineID
        {
            get		
            { 
                return this._EngineID;
            }
            set	
            {
                this.SetValue("EngineID", value);
                _EngineID = value;
            }
        }
        
        /// <summary>
        /// Int16 limits the stored hop count to at most 32767; a larger number cannot be assigned
        /// without an explicit cast.
        /// </summary>
        private Nullable<Int16> _HopCount;
        /// <summary>
        /// Number of routing states to discover.
        /// </summary>
        [Property("HopCount")]
        public Nullable<Int16> HopCount
        {
            get		
            { 
                return this._HopCount;
            }
            set	
            {
                this.SetValue("HopCount", value);
                _HopCount = value;
            }
        }
        
        private Nullable<Boolean> _ImportDownInterface;
        /// <summary>
        /// Boolean value indicating whether to import Down interface or not.
        /// </summary>
        [Property("ImportDownInterface")]
        public Nullable<Boolean> ImportDownInterface
        {
            get		
            { 
                return this._ImportDownInterface;
            }
            set	
            {
                this.SetValue("ImportDownInterface", value);
                _ImportDownInterface = value;
            }
        }
        
        private Nullable<Boolean> _ImportShutdownInterface;
        /// <summary>
        /// Boolean value indicating whether to import shutdown interface or not.
        /// </summary>
        [Property("ImportShutdownInterface")]
        public Nullable<Boolean> ImportShutdownInterface
        {
            get		
            { 
                return this._ImportShutdownInterface;
            }
            set	
            {
                this.SetValue("ImportShutdownInterface", value);
                _ImportShutdownInterface = value;
            }
        }
        
        private Nullable<Boolean> _ImportUpInterface;
        /// <summary>
        /// Boolean value indicating whether to import Up interface or not.
        /// </summary>
        [Property("ImportUpInterface")]
        public Nullable<Boolean> ImportUpInterface
        {
            get		
            { 
                return this._ImportUpInterface;
            }
            set	
            {
                this.SetValue("ImportUpInterface", value);
                _ImportUpInterface = value;
            }
        }
        
        private Nullable<Boolean> _IsAutoImport;
        /// <summary>
        /// Boolean value indicating whether to use the discovered node immediately or add it to the pending node list.
        /// </summary>
        [Property("IsAutoImport")]
        public Nullable<Boolean> IsAutoImport
        {
            get		
            { 
                return this._IsAutoImport;
            }
            set	
            {
                this.SetValue("IsAutoImport", value);
                _IsAutoImport = value;
            }
        }
        
        private Nullable<Boolean> _IsHidden;
        /// <summary>
        /// Boolean value indicating whether the discovery profile is hidden.
        /// </summary>
        [Property("IsHidden")]
        public Nullable<Boolean> IsHidden
        {
            get		
            { 
                return this._IsHidden;
            }
            set	
            {
                this.SetValue("IsHidden", value);
                _IsHidden = value;
            }
        }
        
        /// <summary>
        /// Stored as a Guid rather than an integer, unlike EngineID and ProfileID.
        /// </summary>
        private Nullable<Guid> _JobID;
        /// <summary>
        /// SchedulerJobID.
        /// </summary>
        [Property("JobID")]
        public Nullable<Guid> JobID
        {
            get		
            { 
                return this._JobID;
            }
            set	
            {
                this.SetValue("JobID", value);
                _JobID = value;
            }
        }
        
        private Nullable<Int32> _JobTimeout;
        /// <summary>
        /// Discovery job timeout interval.
        /// </summary>
        [Property("JobTimeout")]
        public Nullable<Int32> JobTimeout
        {
            get		
            { 
                return this._JobTimeout;
            }
            set	
            {
                this.SetValue("JobTimeout", value);
                _JobTimeout = value;
            }
        }
        
        private Nullable<DateTime> _LastRun;
        /// <summary>
        /// Date and time of discovery.
        /// </summary>
        [Property("LastRun")]
        public Nullable<DateTime> LastRun
        {
            get		
            { 
                return this._LastRun;
            }
            set	
            {
                this.SetValue("LastRun", value);
                _LastRun = value;
            }
        }
        
        private String _Name;
        /// <summary>
        /// Name of the discovery profile.
        /// </summary>
        [Property("Name")]
        public String Name
        {
            get		
            { 
                return this._Name;
            }
            set	
            {
                this.SetValue("Name", value);
                _Name = value;
            }
        }
        
        /// <summary>
        /// This is the only property flagged Key = true in this class. The instance Read method
        /// still looks records up by Uri, not by this key.
        /// </summary>
        private Nullable<Int32> _ProfileID;
        /// <summary>
        /// ProfileID to uniquely identify the discovery job.
        /// </summary>
        [Property("ProfileID", Key = true)]
        public Nullable<Int32> ProfileID
        {
            get		
            { 
                return this._ProfileID;
            }
            set	
            {
                this.SetValue("ProfileID", value);
                _ProfileID = value;
            }
        }
        
        /// <summary>
        /// Int64, unlike the Int32 RunTimeInSeconds. By the unit in its summary, 3600 would be one
        /// hour and 86400 one day.
        /// </summary>
        private Nullable<Int64> _RepeatInterval;
        /// <summary>
        /// Time interval in seconds.
        /// </summary>
        [Property("RepeatInterval")]
        public Nullable<Int64> RepeatInterval
        {
            get		
            { 
                return this._RepeatInterval;
            }
            set	
            {
                this.SetValue("RepeatInterval", value);
                _RepeatInterval = value;
            }
        }
        
        private Nullable<Int32> _RunTimeInSeconds;
        /// <summary>
        /// Time taken for the discovery to complete in seconds.
        /// </summary>
        [Property("RunTimeInSeconds")]
        public Nullable<Int32> RunTimeInSeconds
        {
            get		
            { 
                return this._RunTimeInSeconds;
            }
            set	
            {
                this.SetValue("RunTimeInSeconds", value);
                _RunTimeInSeconds = value;
            }
        }
        
        private Nullable<Int32> _SIPPort;
        /// <summary>
        /// SIP port version to be used.
        /// </summary>
        [Property("SIPPort")]
        public Nullable<Int32> SIPPort
        {
            get		
            { 
                return this._SIPPort;
            }
            set	
            {
                this.SetValue("SIPPort", value);
                _SIPPort = value;
            }
        }
        
        private Nullable<Int16> _SNMPRetries;
        /// <summary>
        /// Number of times to retry a SNMP poll.
        /// </summary>
        [Property("SNMPRetries")]
        public Nullable<Int16> SNMPRetries
        {
            get		
            { 
                return this._SNMPRetries;
            }
            set	
            {
                this.SetValue("SNMPRetries", value);
                _SNMPRetries = value;
            }
        }
        
        /// <summary>
        /// Int16 in milliseconds caps the timeout at 32767 ms, about 32.8 seconds.
        /// </summary>
        private Nullable<Int16> _SNMPTimeout;
        /// <summary>
        /// SNMP timeout in milliseconds.
        /// </summary>
        [Property("SNMPTimeout")]
        public Nullable<Int16> SNMPTimeout
        {
            get		
            { 
                return this._SNMPTimeout;
            }
            set	
            {
                this.SetValue("SNMPTimeout", value);
                _SNMPTimeout = value;
            }
        }
        
        private Nullable<DateTime> _ScheduleRunAtTime;
        /// <summary>
        /// Discovery job scheduled run time.
        /// </summary>
        [Property("ScheduleRunAtTime")]
        public Nullable<DateTime> ScheduleRunAtTime
        {
            get		
            { 
                return this._ScheduleRunAtTime;
            }
            set	
            {
                this.SetValue("ScheduleRunAtTime", value);
                _ScheduleRunAtTime = value;
            }
        }
        
        /// <summary>
        /// The summary gives days as the unit, so a value of 7 would mean a weekly run. The type
        /// also allows zero or negative values.
        /// </summary>
        private Nullable<Int32> _ScheduleRunFrequency;
        /// <summary>
        /// Number of days after which the scheduled discovery job will be run.
        /// </summary>
        [Property("ScheduleRunFrequency")]
        public Nullable<Int32> ScheduleRunFrequency
        {
            get		
            { 
                return this._ScheduleRunFrequency;
            }
            set	
            {
                this.SetValue("ScheduleRunFrequency", value);
                _ScheduleRunFrequency = value;
            }
        }
        
        /// <summary>
        /// Same Int16 millisecond range as SNMPTimeout: 32767 ms, about 32.8 seconds, is the
        /// largest value.
        /// </summary>
        private Nullable<Int16> _SearchTimeout;
        /// <summary>
        /// Discovery job search timeout interval in milliseconds.
        /// </summary>
        [Property("SearchTimeout")]
        public Nullable<Int16> SearchTimeout
        {
            get		
            { 
                return this._SearchTimeout;
            }
            set	
            {
                this.SetValue("SearchTimeout", value);
                _SearchTimeout = value;
            }
        }
        
        private Nullable<Int32> _SelectionMethod;
        /// <summary>
        /// SelectionMethodEnum.
        /// </summary>
        [Property("SelectionMethod")]
        public Nullable<Int32> SelectionMethod
        {
            get		
            { 
                return this._SelectionMethod;
            }
            set	
            {
                this.SetValue("SelectionMethod", value);
                _SelectionMethod = value;
            }
        }
        
        private Nullable<Int32> _SnmpPort;
        /// <summary>
        /// SNMP port to be used.
        /// </summary>
        [Property("SnmpPort")]
        public Nullable<Int32> SnmpPort
        {
            get		
            { 
                return this._SnmpPort;
            }
            set	
            {
                this.SetValue("SnmpPort", value);
                _SnmpPort = value;
            }
        }
        
        /// <summary>
        /// The status is an integer code, and StatusDescription carries its text. Nothing in this
        /// class keeps the two in step.
        /// </summary>
        private Nullable<Int32> _Status;
        /// <summary>
        /// Discovery job status.
        /// </summary>
        [Property("Status")]
        public Nullable<Int32> Status
        {
            get		
            { 
                return this._Status;
            }
            set	
            {
                this.SetValue("Status", value);
                _Status = value;
            }
        }
        
        private String _StatusDescription;
        /// <summary>
        /// Discovery job status description.
        /// </summary>
        [Property("StatusDescription")]
        public String StatusDescription
        {
            get		
            { 
                return this._StatusDescription;
            }
            set	
            {
                this.SetValue("StatusDescription", value);
                _StatusDescription = value;
            }
        }
        
        /// <summary>
        /// Gets the associated logs.
        /// </summary>        
        [Property("Logs", NavigationProperty = true)]
        public DiscoveryLogs Logs { get; set; }
        
        /// <summary>
        /// Within this class, only GetLogs assigns this cache. Until GetLogs runs it holds its
        /// default of null. It is separate from the Logs auto-property above, despite the similar
        /// name.
        /// </summary>
        private List<Object> _Logs; 
        
        /// <summary>
        /// Gets the associated logs.
        /// </summary>                
        [Property("AssociatedLogs", NavigationPropertyCollection = true)]
        public List<DiscoveryLogs> AssociatedLogs
        {
            // Reads only the cache, with no query of its own. A caller must run GetLogs first to
            // see anything here.
            get 
            {
                // Converts the cached objects back to DiscoveryLogs.
                List<DiscoveryLogs> associatedLogs = CastCollection<DiscoveryLogs>(_Logs);

                // When the conversion yields null, the getter returns null rather than an empty
                // list. Callers must check for null.
                if (associatedLogs != null)
                {
                    // ToList builds a new list on every read. Adding or removing items in the
                    // returned list leaves the cache unchanged.
                    return associatedLogs.ToList();
                }

                return null;
            }
        }        
        
        /// <summary>
        /// Gets the associated logs.
        /// </summary>		
        /// <param name="ctx">
        /// The context object that will be used to access associated logs.
        /// </param>
        /// <returns>
        /// List of associated logs.
        /// </returns>
        public List<DiscoveryLogs> GetLogs(SwisContext ctx)
        {
            
            // A context is required because the logs are fetched through it, not read from the
            // object.
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            
            // The query matches logs on this object's Uri, so an entity whose Uri is null or empty
            // is rejected before any query runs. The exception names Uri even though Uri is not a
            // parameter of this method.
            if (String.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            
            // The filter compares each log's Profile.Uri with this profile's Uri. ToList runs the
            // query at once, so the result is a snapshot, and every call queries again.
            List<DiscoveryLogs> associatedLogs = (from item in ctx.Entity<DiscoveryLogs>()
                                                  where (item.Profile.Uri == this.Uri)
                                                  select item).ToList();
            
            // Stores the same results as objects so AssociatedLogs can return them later without a
            // context. A second call replaces the earlier cache, and a query with no matches
            // leaves whatever CastCollection returns for an empty list.
            _Logs = CastCollection<object>(associatedLogs);
            return associatedLogs;
        }        
        
        
        /// <summary>
        /// The entity name passed here matches the class's Entity attribute. The static form
        /// creates the given object; the returned value comes from SwisEntity.Create.
        /// </summary>
        public static DiscoveryProfiles Create(SwisContext db, DiscoveryProfiles entityToCreate)
		{
			return SwisEntity.Create<DiscoveryProfiles>(db, "Orion.DiscoveryProfiles", entityToCreate);
		}
		/// <summary>
		/// Instance form of Create that passes this object as the entity to create.
		/// </summary>
		public DiscoveryProfiles Create(SwisContext db)
		{
			return SwisEntity.Create<DiscoveryProfiles>(db, "Orion.DiscoveryProfiles", this);
		}
        
		/// <summary>
		/// Looks the record up by the Uri string supplied by the caller.
		/// </summary>
		public static DiscoveryProfiles Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<DiscoveryProfiles>(db, Uri);
		}
		/// <summary>
		/// Uses this object's Uri. Its result is returned, and none of this object's fields are
		/// assigned here.
		/// </summary>
		public DiscoveryProfiles Read(SwisContext db)
		{
			return SwisEntity.Read<DiscoveryProfiles>(db, this.Uri);
		}
        
		/// <summary>
		/// propertySet is passed through unchanged and defaults to null. What null selects is
		/// decided inside SwisEntity.Update.
		/// </summary>
		public static void Update(SwisContext db, DiscoveryProfiles entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		/// <summary>
		/// Instance form of Update that sends this object and the same optional property set.
		/// </summary>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}
        
		/// <summary>
		/// Deletes the given entity through SwisEntity.Delete.
		/// </summary>
		public static void Delete(SwisContext db, DiscoveryProfiles entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}
        
        /// <summary>
        /// Reference-type arrays in C# convert to object[] through array covariance, so the as-cast
        /// yields the same array when the input is non-null. A null input passes on as null.
        /// </summary>
        public static void BulkDelete(SwisContext db, DiscoveryProfiles[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete as object[]);
		}
        
		/// <summary>
		/// Instance form of Delete that deletes this object.
		/// </summary>
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
		
    }
}
