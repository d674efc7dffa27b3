using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.System
{
    /// <summary>
    /// SwisEntityMapper<ActiveQuery> Map
    /// </summary>
    [EntityAttribute("System.ActiveQuery")]
    public class ActiveQuery : Entity
    {
        /// <summary>
        /// SwisEntityMapper<ActiveQuery> Map.ctor
        /// </summary>
        public ActiveQuery() 
        {
            // Maps each property name to its fully qualified service field, prefixed with
            // "System.ActiveQuery.". Base constructors run before this body, so this assignment
            // replaces any mapping set by Entity. Add a new property here as well as declaring it,
            // or it gets no prefixed field name.
            propertyMapping = new Dictionary<string, string> {{"ApplicationTag", "System.ActiveQuery.ApplicationTag"},
            {"ClientSessionID", "System.ActiveQuery.ClientSessionID"},
            {"CommandText", "System.ActiveQuery.CommandText"},
            {"ElapsedMs", "System.ActiveQuery.ElapsedMs"},
            {"Host", "System.ActiveQuery.Host"},
            {"Login", "System.ActiveQuery.Login"},
            {"RowsCount", "System.ActiveQuery.RowsCount"},
            {"SessionID", "System.ActiveQuery.SessionID"},
            {"StartTime", "System.ActiveQuery.StartTime"},
            {"Status", "System.ActiveQuery.Status"},
            {"TooplesCount", "System.ActiveQuery.TooplesCount"}
            };
        }

        #region properies
        /// <summary>
        /// Every property below follows the same pattern. The getter returns the backing field, and
        /// the setter first reports the value through SetValue and then stores it.
        /// </summary>
        private string _ApplicationTag;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ActiveQuery.ApplicationTag Field ApplicationTag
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
                // The key passed to SetValue is the same text as the PropertyAttribute name and
                // the mapping key. Keep all three identical when renaming, or the value is
                // recorded under another field.
                SetValue("ApplicationTag", value);
                // The backing field is written only after SetValue returns. If SetValue throws,
                // the property keeps its old value.
                _ApplicationTag = value;
            }
        }

        private string _ClientSessionID;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ActiveQuery.ClientSessionID Field ClientSessionID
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

        private string _CommandText;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ActiveQuery.CommandText Field CommandText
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
        /// This is nullable, so an instance that never received this field reads as null rather
        /// than 0.
        /// </summary>
        private double? _ElapsedMs;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ActiveQuery.ElapsedMs Field ElapsedMs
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

        private string _Host;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ActiveQuery.Host Field Host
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

        private string _Login;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ActiveQuery.Login Field Login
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
        /// This is nullable, like the other counts here. Null means no value was set or read, not
        /// zero rows.
        /// </summary>
        private long? _RowsCount;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ActiveQuery.RowsCount Field RowsCount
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
        /// Key = true marks SessionID as the identifying field of this entity type.
        /// </summary>
        private string _SessionID;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ActiveQuery.SessionID Field SessionID
        /// </summary>
        [PropertyAttribute("SessionID", Key = true)]
        public string SessionID
        {
            get
            {
                return _SessionID;
            }

            set
            {
                SetValue("SessionID", value);
                _SessionID = value;
            }
        }

        /// <summary>
        /// This is nullable: an unset start time is null, not DateTime.MinValue.
        /// </summary>
        private DateTime? _StartTime;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ActiveQuery.StartTime Field StartTime
        /// </summary>
        [PropertyAttribute("StartTime")]
        public DateTime? StartTime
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
        /// Status is a string on this type. ManagedEntity declares Status as int?, so the two are
        /// not interchangeable.
        /// </summary>
        private string _Status;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ActiveQuery.Status Field Status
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
        /// The name TooplesCount matches its mapping key, service field and attribute exactly.
        /// Changing the spelling in only one place breaks the link.
        /// </summary>
        private long? _TooplesCount;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ActiveQuery.TooplesCount Field TooplesCount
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

        #endregion

        #region methods

        /// <summary>
        /// Method ActiveQuery.CancelByClientSessionID
        /// Swis invoke method.
        /// </summary>
        /// <returns>object</returns>
        public static T CancelByClientSessionID<T>(SwisContext db, params object[] parameters)
        {
            // Calls the service verb "CancelByClientSessionID" on "System.ActiveQuery". The
            // parameters are forwarded in the given order, and T is the result type requested from
            // the call.
            return SwisEntity.Invoke<T>(db, "System.ActiveQuery", "CancelByClientSessionID", parameters);
        }

        /// <summary>
        /// Method ActiveQuery.CancelByClientSessionID
        /// Swis invoke method.
        /// </summary>
        public static void CancelByClientSessionID(SwisContext db, params object[] parameters)
        {
            // This is the same call with T fixed to object. The result is discarded, for callers
            // that need only the side effect.
            SwisEntity.Invoke<object>(db, "System.ActiveQuery", "CancelByClientSessionID", parameters);
        }

        /// <summary>
        /// SwisEntity.Create<ActiveQuery> ondemand method
        /// Create a new ActiveQuery and return a reference to the created entity
        /// </summary>
        public static ActiveQuery Create(SwisContext db, ActiveQuery entityToCreate)
        {
            // The entity type name is passed explicitly and must match the EntityAttribute above.
            return SwisEntity.Create<ActiveQuery>(db, "System.ActiveQuery", entityToCreate);
        }

        /// <summary>
        /// SwisEntity.Create<ActiveQuery> method
        /// Create a new ActiveQuery and return a reference to the created entity
        /// </summary>
        public ActiveQuery Create(SwisContext db)
        {
            // Sends this instance's own values as the entity to create, and returns the created
            // reference.
            return SwisEntity.Create<ActiveQuery>(db, "System.ActiveQuery", this);
        }
        /// <summary>
        /// SwisEntity.Read<ActiveQuery> ondemand method
        /// Reads a ActiveQuery and returns it as a SwisEntityMapper.System.ActiveQuery mapped object.
        /// </summary>
        public static ActiveQuery Read(SwisContext db, string Uri)
        {
            // The parameter named Uri shadows the inherited Uri property, so this static form
            // reads whatever URI the caller supplies.
            return SwisEntity.Read<ActiveQuery>(db, Uri);
        }

        /// <summary>
        /// SwisEntity.Read<ActiveQuery> method
        /// Reads a ActiveQuery and returns it as a SwisEntityMapper.System.ActiveQuery mapped object.
        /// </summary>
        public ActiveQuery Read(SwisContext db)
        {
            // Uses this instance's Uri property. The result is returned, not copied into this
            // instance, so callers must use the returned object.
            return SwisEntity.Read<ActiveQuery>(db, Uri);
        }
        /// <summary>
        /// SwisEntity.Update<ActiveQuery> ondemand method
        /// Updates a ActiveQuery with values from a given object
        /// </summary>
        public static void Update(SwisContext db, ActiveQuery entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet is passed through unchanged. That is the default when the caller
            // names no properties.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// SwisEntity.Update<ActiveQuery> method
        /// Updates a ActiveQuery with values from a given object
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Updates using this instance's current values and the optional property list.
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        /// SwisEntity.Delete<ActiveQuery> ondemand method
        /// Deletes a ActiveQuery with values from a given object
        /// </summary>
        public static void Delete(SwisContext db, ActiveQuery entityToDelete)
        {
            // Deletes the given entity. Which record is affected depends on the values it carries.
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// SwisEntity.BulkDelete<ActiveQuery> ondemand method
        /// Deletes multiple ActiveQuery with values from a given object
        /// </summary>
        public static void BulkDelete(SwisContext db, ActiveQuery[] entitiesToDelete)
        {
            // The whole array is handed over in a single call rather than one Delete per element.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// SwisEntity.Delete<ActiveQuery> method
        /// Deletes a ActiveQuery with values from a given object
        /// </summary>
        public void Delete(SwisContext db)
        {
            // Deletes the record that this instance describes.
            SwisEntity.Delete(db, this);
        }
        #endregion methods
    }
}
