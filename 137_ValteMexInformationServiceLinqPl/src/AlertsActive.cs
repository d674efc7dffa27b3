/*
 * Represents an active alert instance whose properties map to dbo.AlertActive columns, using the
 * same setter pattern as the other entity classes, with SetValue called first and the backing
 * field assigned after. It adds two related collections, AlertActiveObjects and AlertObjects, each
 * loaded by a Get method that queries the context by this entity's Uri and caches the result; the
 * matching Associated property only reads that cache. Acknowledge, AppendNote, ClearAlert and
 * Unacknowledge are forwarded as verbs to SwisEntity.Invoke, and create, read, update and delete
 * go to SwisEntity under Orion.AlertActive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Linq.Plugins.OLM;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// The entity name is Orion.AlertActive while the class is named AlertsActive; the strings
    /// passed to SwisEntity below use the entity name, not the class name.
    /// </summary>
    [EntityAttribute("Orion.AlertActive")]
    public class AlertsActive : Entity, ISwisEntity
    {

        public AlertsActive()
        {
			// Every entry maps a property to the dbo.AlertActive column of the same name; the
			// navigation properties further down have no entry in this table.
			propertyMapping = new Dictionary<string, string>
			{
			    {"Acknowledged",  "dbo.AlertActive.Acknowledged" },
			    {"AcknowledgedBy",  "dbo.AlertActive.AcknowledgedBy" },
			    {"AcknowledgedDateTime",  "dbo.AlertActive.AcknowledgedDateTime" },
			    {"AcknowledgedNote",  "dbo.AlertActive.AcknowledgedNote" },
			    {"AlertActiveID",  "dbo.AlertActive.AlertActiveID" },
			    {"AlertObjectID",  "dbo.AlertActive.AlertObjectID" },
			    {"LastExecutedEscalationLevel",  "dbo.AlertActive.LastExecutedEscalationLevel" },
			    {"NumberOfNotes",  "dbo.AlertActive.NumberOfNotes" },
			    {"TriggeredDateTime",  "dbo.AlertActive.TriggeredDateTime" },
			    {"TriggeredMessage",  "dbo.AlertActive.TriggeredMessage" }
			};
        }

        private bool? _Acknowledged;
        [PropertyAttribute("Acknowledged")]
        public bool? Acknowledged
        {
            get
            {
                return _Acknowledged;
            }
            set
            {
                base.SetValue("Acknowledged", value);
                _Acknowledged = value;
            }
        }
        private string _AcknowledgedBy;
        [PropertyAttribute("AcknowledgedBy")]
        public string AcknowledgedBy
        {
            get
            {
                return _AcknowledgedBy;
            }
            set
            {
                base.SetValue("AcknowledgedBy", value);
                _AcknowledgedBy = value;
            }
        }
        private DateTime? _AcknowledgedDateTime;
        [PropertyAttribute("AcknowledgedDateTime")]
        public DateTime? AcknowledgedDateTime
        {
            get
            {
                return _AcknowledgedDateTime;
            }
            set
            {
                base.SetValue("AcknowledgedDateTime", value);
                _AcknowledgedDateTime = value;
            }
        }
        private string _AcknowledgedNote;
        [PropertyAttribute("AcknowledgedNote")]
        public string AcknowledgedNote
        {
            get
            {
                return _AcknowledgedNote;
            }
            set
            {
                base.SetValue("AcknowledgedNote", value);
                _AcknowledgedNote = value;
            }
        }
        /// <summary>
        /// The key pair mixes types: AlertActiveID is long? while AlertObjectID is int?.
        /// </summary>
        private long? _AlertActiveID;
        [PropertyAttribute("AlertActiveID", Key = true)]
        public long? AlertActiveID
        {
            get
            {
                return _AlertActiveID;
            }
            set
            {
                base.SetValue("AlertActiveID", value);
                _AlertActiveID = value;
            }
        }
        private int? _AlertObjectID;
        [PropertyAttribute("AlertObjectID", Key = true)]
        public int? AlertObjectID
        {
            get
            {
                return _AlertObjectID;
            }
            set
            {
                base.SetValue("AlertObjectID", value);
                _AlertObjectID = value;
            }
        }
        private int? _LastExecutedEscalationLevel;
        [PropertyAttribute("LastExecutedEscalationLevel")]
        public int? LastExecutedEscalationLevel
        {
            get
            {
                return _LastExecutedEscalationLevel;
            }
            set
            {
                base.SetValue("LastExecutedEscalationLevel", value);
                _LastExecutedEscalationLevel = value;
            }
        }
        private int? _NumberOfNotes;
        [PropertyAttribute("NumberOfNotes")]
        public int? NumberOfNotes
        {
            get
            {
                return _NumberOfNotes;
            }
            set
            {
                base.SetValue("NumberOfNotes", value);
                _NumberOfNotes = value;
            }
        }
        private DateTime? _TriggeredDateTime;
        [PropertyAttribute("TriggeredDateTime")]
        public DateTime? TriggeredDateTime
        {
            get
            {
                return _TriggeredDateTime;
            }
            set
            {
                base.SetValue("TriggeredDateTime", value);
                _TriggeredDateTime = value;
            }
        }
        private string _TriggeredMessage;
        [PropertyAttribute("TriggeredMessage")]
        public string TriggeredMessage
        {
            get
            {
                return _TriggeredMessage;
            }
            set
            {
                base.SetValue("TriggeredMessage", value);
                _TriggeredMessage = value;
            }
        }

		/// <summary>
		/// Auto-property with no backing field and no SetValue call, so assigning it bypasses the
		/// base class, unlike the column properties.
		/// </summary>
		[PropertyAttribute("AlertActiveObjects", NavigationProperty = true)]
		public AlertActiveObjects AlertActiveObjects
		{
			get;
			set;
		}
        /// <summary>
        /// Filled only by GetAlertActiveObjects; the list is held as object elements and converted
        /// back through CastCollection in the getter.
        /// </summary>
        private List<object> _AlertActiveObjects;
        [PropertyAttribute("AssociatedAlertActiveObjects", NavigationPropertyCollection = true)]
		public List<AlertActiveObjects> AssociatedAlertActiveObjects
		{
            // Reads the cache without querying, so until GetAlertActiveObjects has run the null
            // field is handed to CastCollection, and null is returned whenever CastCollection
            // returns null. ToList builds a new list on each call, so changing the returned list
            // leaves the cache as it was.
            get
            {
                var _result = base.CastCollection<AlertActiveObjects>(_AlertActiveObjects);
                if (_result != null)
                    return _result.ToList();
                return null;
            }
		}
		/// <summary>
		/// Throws ArgumentNullException when ctx is null, and also when Uri is null or empty. The
		/// query keeps rows whose AlertActive navigation has the same Uri as this entity,
		/// materializes them with ToList, and returns that typed list after caching it.
		/// </summary>
		public List<AlertActiveObjects> GetAlertActiveObjects(SwisContext ctx)
		{
            if (ctx == null)
                throw new ArgumentNullException("ctx");
            if (String.IsNullOrEmpty(Uri))
                throw new ArgumentNullException("Uri");
            List<AlertActiveObjects> result = ctx.Entity<AlertActiveObjects>().Where(p => p.AlertActive.Uri == Uri).ToList();
                // Each call replaces the cache, so the Associated property reflects the most
                // recent load rather than merging with earlier ones.
                _AlertActiveObjects = base.CastCollection<object>(result);
                return result;
        }

		[PropertyAttribute("AlertObjects", NavigationProperty = true)]
		public AlertObjects AlertObjects
		{
			get;
			set;
		}
        private List<object> _AlertObjects;
        /// <summary>
        /// Same cache-reading getter as AssociatedAlertActiveObjects, over the _AlertObjects field.
        /// </summary>
        [PropertyAttribute("AssociatedAlertObjects", NavigationPropertyCollection = true)]
		public List<AlertObjects> AssociatedAlertObjects
		{
            get
            {
                var _result = base.CastCollection<AlertObjects>(_AlertObjects);
                if (_result != null)
                    return _result.ToList();
                return null;
            }
		}
		/// <summary>
		/// Same steps as GetAlertActiveObjects, but over AlertObjects, filtered by each row's
		/// AlertActive Uri and cached in _AlertObjects.
		/// </summary>
		public List<AlertObjects> GetAlertObjects(SwisContext ctx)
		{
            if (ctx == null)
                throw new ArgumentNullException("ctx");
            if (String.IsNullOrEmpty(Uri))
                throw new ArgumentNullException("Uri");
            List<AlertObjects> result = ctx.Entity<AlertObjects>().Where(p => p.AlertActive.Uri == Uri).ToList();
                _AlertObjects = base.CastCollection<object>(result);
                return result;
        }

        /// <summary>
        /// Verb calls pass parameters through unchanged; the generic form returns the result as T,
        /// and the non-generic form below discards it.
        /// </summary>
        static public T Acknowledge<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.AlertActive", "Acknowledge", parameters);
        }

        static public void Acknowledge(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.AlertActive", "Acknowledge", parameters);
        }
        static public T AppendNote<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.AlertActive", "AppendNote", parameters);
        }

        static public void AppendNote(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.AlertActive", "AppendNote", parameters);
        }
        /// <summary>
        /// Like the other verbs, this one is static and takes no instance, so the active alert to
        /// clear must be given in parameters.
        /// </summary>
        static public T ClearAlert<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.AlertActive", "ClearAlert", parameters);
        }

        static public void ClearAlert(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.AlertActive", "ClearAlert", parameters);
        }
        static public T Unacknowledge<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.AlertActive", "Unacknowledge", parameters);
        }

        static public void Unacknowledge(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.AlertActive", "Unacknowledge", parameters);
        }
        /// <summary>
        /// Static form that creates from a supplied instance and returns the result of
        /// SwisEntity.Create.
        /// </summary>
        static public AlertsActive Create(SwisContext db, AlertsActive entityToCreate)
        {
            return SwisEntity.Create<AlertsActive>(db, "Orion.AlertActive", entityToCreate);
        }

        public AlertsActive Create(SwisContext db)
        {
            return SwisEntity.Create<AlertsActive>(db, "Orion.AlertActive", this);
        }
        static public AlertsActive Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<AlertsActive>(db, Uri);
        }

        /// <summary>
        /// Uses this instance's inherited Uri, the same value that the Get methods filter on.
        /// </summary>
        public AlertsActive Read(SwisContext db)
        {
            return SwisEntity.Read<AlertsActive>(db, Uri);
        }
        /// <summary>
        /// propertySet is passed through unchanged, including its default of null.
        /// </summary>
        static public void Update(SwisContext db, AlertsActive entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        static public void Delete(SwisContext db, AlertsActive entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Passes the typed array to SwisEntity.BulkDelete as given; unlike Delete, there is no
        /// instance form.
        /// </summary>
        static public void BulkDelete(SwisContext db, AlertsActive[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);

        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
