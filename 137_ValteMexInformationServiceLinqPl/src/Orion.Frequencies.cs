using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// Client-side view of the Orion.Frequencies entity. It holds schedule data such as the cron
    /// expression and its time zone, the start and end times, and the duration. It also exposes the
    /// service verbs DeleteFrequencies, SaveReportFrequencies and SaveTimePeriodFrequencies.
    /// </summary>
    [EntityAttribute("Orion.Frequencies")]
    public class Frequencies : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ValteMex.InformationService.Linq.ISwisEntity
    {
        /// <summary>
        /// Each key is a property name mapped to its dbo.Frequencies column. A key must match the
        /// PropertyAttribute name and the SetValue string of the same property.
        /// </summary>
        public Frequencies()
        {
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>() { { "CronExpression", "dbo.Frequencies.CronExpression" }, { "CronExpressionTimeZoneInfo", "dbo.Frequencies.CronExpressionTimeZoneInfo" }, { "Description", "dbo.Frequencies.Description" }, { "DisplayName", "dbo.Frequencies.DisplayName" }, { "Duration", "dbo.Frequencies.Duration" }, { "EnabledDuringTimePeriod", "dbo.Frequencies.EnabledDuringTimePeriod" }, { "EndTime", "dbo.Frequencies.EndTime" }, { "FrequencyID", "dbo.Frequencies.FrequencyID" }, { "StartTime", "dbo.Frequencies.StartTime" } };
        }

        /// <summary>
        /// The cron text is stored and sent as given. The client does not parse or check it.
        /// </summary>
        private string _CronExpression;
        [PropertyAttribute("CronExpression")]
        public string CronExpression
        {
            get { return _CronExpression; }
            set
            {
                // Every setter here records the value with SetValue first and then stores it in
                // the field that the getter returns. Keep the three name strings of a property
                // identical.
                this.SetValue("CronExpression", value);;
                _CronExpression = value;
            }
        }
        /// <summary>
        /// Held as a plain string next to CronExpression. The client does no time zone conversion.
        /// </summary>
        private string _CronExpressionTimeZoneInfo;
        [PropertyAttribute("CronExpressionTimeZoneInfo")]
        public string CronExpressionTimeZoneInfo
        {
            get { return _CronExpressionTimeZoneInfo; }
            set
            {
                this.SetValue("CronExpressionTimeZoneInfo", value);;
                _CronExpressionTimeZoneInfo = value;
            }
        }
        private string _Description;
        [PropertyAttribute("Description")]
        public string Description
        {
            get { return _Description; }
            set
            {
                this.SetValue("Description", value);;
                _Description = value;
            }
        }
        private string _DisplayName;
        [PropertyAttribute("DisplayName")]
        public string DisplayName
        {
            get { return _DisplayName; }
            set
            {
                this.SetValue("DisplayName", value);;
                _DisplayName = value;
            }
        }
        /// <summary>
        /// Duration is a nullable long. Its unit is not set by this class and comes from the
        /// service.
        /// </summary>
        private long? _Duration;
        [PropertyAttribute("Duration")]
        public long? Duration
        {
            get { return _Duration; }
            set
            {
                this.SetValue("Duration", value);;
                _Duration = value;
            }
        }
        /// <summary>
        /// Nullable: null means not set, which is different from false.
        /// </summary>
        private bool? _EnabledDuringTimePeriod;
        [PropertyAttribute("EnabledDuringTimePeriod")]
        public bool? EnabledDuringTimePeriod
        {
            get { return _EnabledDuringTimePeriod; }
            set
            {
                this.SetValue("EnabledDuringTimePeriod", value);;
                _EnabledDuringTimePeriod = value;
            }
        }
        /// <summary>
        /// StartTime and EndTime are nullable DateTime values. The client does not check that
        /// EndTime falls after StartTime.
        /// </summary>
        private global::System.DateTime? _EndTime;
        [PropertyAttribute("EndTime")]
        public global::System.DateTime? EndTime
        {
            get { return _EndTime; }
            set
            {
                this.SetValue("EndTime", value);;
                _EndTime = value;
            }
        }
        private int? _FrequencyID;
        /// <summary>
        /// FrequencyID is the key of this entity. It is nullable, so an instance built on the
        /// client has no key until the service assigns one.
        /// </summary>
        [PropertyAttribute("FrequencyID", Key = true)]
        public int? FrequencyID
        {
            get { return _FrequencyID; }
            set
            {
                this.SetValue("FrequencyID", value);;
                _FrequencyID = value;
            }
        }
        private global::System.DateTime? _StartTime;
        [PropertyAttribute("StartTime")]
        public global::System.DateTime? StartTime
        {
            get { return _StartTime; }
            set
            {
                this.SetValue("StartTime", value);;
                _StartTime = value;
            }
        }


        /// <summary>
        /// Invokes DeleteFrequencies
        /// </summary>
        /// <param name="db">SwisContext object set up to make requests on.</param>
        /// <param name="parameters">parameters of DeleteFrequencies</param>
        public static T DeleteFrequencies<T>(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
        {
            // The generic overload returns the verb's result converted to T. The arguments are
            // sent in the order given, and the client does not check their count or types.
            return SwisEntity.Invoke<T>(db, "Orion.Frequencies", "DeleteFrequencies", parameters);
        }

        /// <summary>
        /// Invokes DeleteFrequencies
        /// </summary>
        /// <param name="db">SwisContext object set up to make requests on.</param>
        /// <param name="parameters">parameters of DeleteFrequencies</param>
        public static void DeleteFrequencies(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
        {
            // The non-generic overload calls the same verb with object as the result type and
            // discards the result. Use the generic form when the result is needed.
            SwisEntity.Invoke<object>(db, "Orion.Frequencies", "DeleteFrequencies", parameters);
        }
        /// <summary>
        /// Invokes SaveReportFrequencies
        /// </summary>
        /// <param name="db">SwisContext object set up to make requests on.</param>
        /// <param name="parameters">parameters of SaveReportFrequencies</param>
        public static T SaveReportFrequencies<T>(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
        {
            // Calls the SaveReportFrequencies verb on Orion.Frequencies. The parameters go through
            // unchanged and in order, and the result is converted to T.
            return SwisEntity.Invoke<T>(db, "Orion.Frequencies", "SaveReportFrequencies", parameters);
        }

        /// <summary>
        /// Invokes SaveReportFrequencies
        /// </summary>
        /// <param name="db">SwisContext object set up to make requests on.</param>
        /// <param name="parameters">parameters of SaveReportFrequencies</param>
        public static void SaveReportFrequencies(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
        {
            // Same verb as above with the result discarded.
            SwisEntity.Invoke<object>(db, "Orion.Frequencies", "SaveReportFrequencies", parameters);
        }
        /// <summary>
        /// Invokes SaveTimePeriodFrequencies
        /// </summary>
        /// <param name="db">SwisContext object set up to make requests on.</param>
        /// <param name="parameters">parameters of SaveTimePeriodFrequencies</param>
        public static T SaveTimePeriodFrequencies<T>(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
        {
            // Calls SaveTimePeriodFrequencies. The parameters go through as given, and the result
            // is converted to T.
            return SwisEntity.Invoke<T>(db, "Orion.Frequencies", "SaveTimePeriodFrequencies", parameters);
        }

        /// <summary>
        /// Invokes SaveTimePeriodFrequencies
        /// </summary>
        /// <param name="db">SwisContext object set up to make requests on.</param>
        /// <param name="parameters">parameters of SaveTimePeriodFrequencies</param>
        public static void SaveTimePeriodFrequencies(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
        {
            // Same verb as above with the result discarded.
            SwisEntity.Invoke<object>(db, "Orion.Frequencies", "SaveTimePeriodFrequencies", parameters);
        }
        /// <summary>
        ///  Inserts a new instance of an ISwisEntity type into a SWIS source.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToCreate"> instance to insert into the Information Service.</param>
        /// <returns>A Frequencies instance created by the Information Service with server-initialized properties set.</returns>
        public static Frequencies Create(ValteMex.InformationService.Linq.SwisContext db, Frequencies entityToCreate)
        {
            // The entity name must match the EntityAttribute on this class.
            return SwisEntity.Create<Frequencies>(db, "Orion.Frequencies", entityToCreate);
        }
        /// <summary>
        /// Inserts a new instance of an ISwisEntity type into a SWIS source.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <returns>A Frequencies instance created by the Information Service with server-initialized properties set.</returns>
        public Frequencies Create(ValteMex.InformationService.Linq.SwisContext db)
        {
            // Sends this instance's values. The created entity comes back as a new object.
            return SwisEntity.Create<Frequencies>(db, "Orion.Frequencies", this);
        }
        /// <summary>
        ///  Selects an instance of Frequencies from the SWIS, based on its URI.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="Uri">the URI of the instance to read</param>
        public static Frequencies Read(ValteMex.InformationService.Linq.SwisContext db, string Uri)
        {
            return SwisEntity.Read<Frequencies>(db, Uri);
        }
        /// <summary>
        ///  Selects this instance of Frequencies from the SWIS.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        public Frequencies Read(ValteMex.InformationService.Linq.SwisContext db)
        {
            // Requires this instance's Uri to be set.
            return SwisEntity.Read<Frequencies>(db, this.Uri);
        }
        /// <summary>
        ///  Updates a Frequencies instance in the SWIS, identified by URI. The complete content of the given entity replaces the existing Frequencies.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToUpdate">the Frequencies object to update in the SWIS. Its URI identifies the instance to replace.</param>
        /// <param name="propertySet">an optional parameter to specify the PropertySet to update (should be null)</param>
        public static void Update(ValteMex.InformationService.Linq.SwisContext db, Frequencies entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet is the default and is passed to SwisEntity.Update as is.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /// <summary>
        ///  Updates the Frequencies instance in the SWIS. It is identified by the Uri property of this instance. The complete content of the given entity replaces the existing Frequencies.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="propertySet">an optional parameter to specify the PropertySet to update (should be null)</param>
        public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        ///  Deletes a Frequencies instance in the SWIS, identified by URI.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToDelete">the Frequencies instance to delete</param>
        public static void Delete(ValteMex.InformationService.Linq.SwisContext db, Frequencies entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        /// <summary>
        /// Delete all items from an enumerable list of Frequencies from the SWIS
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests.</param>
        /// <param name="entitiesToDelete">the items to be deleted</param>
        public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, Frequencies[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        /// <summary>
        ///  Deletes this Frequencies instance from the SWIS.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        public void Delete(ValteMex.InformationService.Linq.SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
