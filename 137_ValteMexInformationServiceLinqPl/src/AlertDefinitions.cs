/*
 * Describes one Orion.AlertDefinitions record as a typed object over dbo.AlertDefinitionsView and
 * forwards its persistence calls and one server verb to SwisEntity. The constructor loads the
 * inherited propertyMapping. Each scalar setter passes its value to the inherited SetValue and
 * then to a private backing field, and each getter returns that field. Unlike AlertConfigurations,
 * it has no navigation properties, so it keeps no cached related lists. Static methods take the
 * target entity, and instance methods pass this.
 */
using System;
using ValteMex.InformationService.Linq;
using System.Linq.Expressions;
using System.IO;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// The entity name is repeated as a literal in Invoke and Create below, so all of these must
    /// change together.
    /// </summary>
    [EntityAttribute("Orion.AlertDefinitions")]
    public class AlertDefinitions : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        /// <summary>
        /// Replaces propertyMapping after the base constructor runs. Two names differ from their
        /// columns, Description maps to AlertDescription and Name to AlertName, so a lookup of
        /// "Name" yields dbo.AlertDefinitionsView.AlertName.
        /// </summary>
        public AlertDefinitions(): base()
        {
            this.propertyMapping = new Dictionary<string, string>()
            {
                { "AlertDefID", "dbo.AlertDefinitionsView.AlertDefID" },
                { "BlockUntil", "dbo.AlertDefinitionsView.BlockUntil" },
                { "DOW", "dbo.AlertDefinitionsView.DOW" },
                { "Description", "dbo.AlertDefinitionsView.AlertDescription" },
                { "Enabled", "dbo.AlertDefinitionsView.Enabled" },
                { "EndTime", "dbo.AlertDefinitionsView.EndTime" },
                { "ExecuteInterval", "dbo.AlertDefinitionsView.ExecuteInterval" },
                { "LastError", "dbo.AlertDefinitionsView.LastError" },
                { "LastErrorTime", "dbo.AlertDefinitionsView.LastErrorTime" },
                { "LastExecuteTime", "dbo.AlertDefinitionsView.LastExecuteTime" },
                { "Name", "dbo.AlertDefinitionsView.AlertName" },
                { "ObjectType", "dbo.AlertDefinitionsView.ObjectType" },
                { "ResetQuery", "dbo.AlertDefinitionsView.ResetQuery" },
                { "ResetQueryDesign", "dbo.AlertDefinitionsView.ResetQueryDesign" },
                { "ResetSustained", "dbo.AlertDefinitionsView.ResetSustained" },
                { "ResponseTime", "dbo.AlertDefinitionsView.ResponseTime" },
                { "Reverted", "dbo.AlertDefinitionsView.Reverted" },
                { "StartTime", "dbo.AlertDefinitionsView.StartTime" },
                { "SuppressionQuery", "dbo.AlertDefinitionsView.SuppressionQuery" },
                { "SuppressionQueryDesign", "dbo.AlertDefinitionsView.SuppressionQueryDesign" },
                { "TriggerQuery", "dbo.AlertDefinitionsView.TriggerQuery" },
                { "TriggerQueryDesign", "dbo.AlertDefinitionsView.TriggerQueryDesign" },
                { "TriggerSustained", "dbo.AlertDefinitionsView.TriggerSustained" }
            };
        }

        /// <summary>
        /// The key here is a Guid?, not an int? as in AlertConfigurations, so code that handles
        /// keys of both types cannot assume a single key type.
        /// </summary>
        private Guid? _AlertDefID;
        /// <summary>
        /// AlertDefID is the only member of this class marked Key=true.
        /// </summary>
        [PropertyAttribute("AlertDefID", Key=true)]
        public Guid? AlertDefID
        {
            get
            {
                return _AlertDefID;
            }
            // Hands the value to SetValue under the literal "AlertDefID", the same string used in
            // the attribute and in propertyMapping, before storing it; every scalar below follows
            // this order.
            set
            {
                base.SetValue("AlertDefID", value);
                _AlertDefID = value;
            }
        }

        /// <summary>
        /// BlockUntil, EndTime, LastErrorTime, LastExecuteTime and StartTime are all DateTime? and
        /// pass through unchanged, with no time-zone conversion in this class.
        /// </summary>
        private DateTime? _BlockUntil;
        [PropertyAttribute("BlockUntil")]
        public DateTime? BlockUntil
        {
            get
            {
                return _BlockUntil;
            }
            set
            {
                base.SetValue("BlockUntil", value);
                _BlockUntil = value;
            }
        }

        private string _DOW;
        [PropertyAttribute("DOW")]
        public string DOW
        {
            get
            {
                return _DOW;
            }
            set
            {
                base.SetValue("DOW", value);
                _DOW = value;
            }
        }

        /// <summary>
        /// The property is named Description, but its mapped column is AlertDescription.
        /// </summary>
        private string _Description;
        [PropertyAttribute("Description")]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                base.SetValue("Description", value);
                _Description = value;
            }
        }

        private bool? _Enabled;
        [PropertyAttribute("Enabled")]
        public bool? Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                base.SetValue("Enabled", value);
                _Enabled = value;
            }
        }

        private DateTime? _EndTime;
        [PropertyAttribute("EndTime")]
        public DateTime? EndTime
        {
            get
            {
                return _EndTime;
            }
            set
            {
                base.SetValue("EndTime", value);
                _EndTime = value;
            }
        }

        /// <summary>
        /// ExecuteInterval, ResetSustained, ResponseTime and TriggerSustained are long?; this class
        /// stores them as given and applies no unit or range check.
        /// </summary>
        private long? _ExecuteInterval;
        [PropertyAttribute("ExecuteInterval")]
        public long? ExecuteInterval
        {
            get
            {
                return _ExecuteInterval;
            }
            set
            {
                base.SetValue("ExecuteInterval", value);
                _ExecuteInterval = value;
            }
        }

        private string _LastError;
        [PropertyAttribute("LastError")]
        public string LastError
        {
            get
            {
                return _LastError;
            }
            set
            {
                base.SetValue("LastError", value);
                _LastError = value;
            }
        }

        private DateTime? _LastErrorTime;
        [PropertyAttribute("LastErrorTime")]
        public DateTime? LastErrorTime
        {
            get
            {
                return _LastErrorTime;
            }
            set
            {
                base.SetValue("LastErrorTime", value);
                _LastErrorTime = value;
            }
        }

        private DateTime? _LastExecuteTime;
        [PropertyAttribute("LastExecuteTime")]
        public DateTime? LastExecuteTime
        {
            get
            {
                return _LastExecuteTime;
            }
            set
            {
                base.SetValue("LastExecuteTime", value);
                _LastExecuteTime = value;
            }
        }

        /// <summary>
        /// The property is named Name, but its mapped column is AlertName.
        /// </summary>
        private string _Name;
        [PropertyAttribute("Name")]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                base.SetValue("Name", value);
                _Name = value;
            }
        }

        private string _ObjectType;
        [PropertyAttribute("ObjectType")]
        public string ObjectType
        {
            get
            {
                return _ObjectType;
            }
            set
            {
                base.SetValue("ObjectType", value);
                _ObjectType = value;
            }
        }

        /// <summary>
        /// The reset, suppression and trigger conditions each have a query string and a separate
        /// Design string, and this class stores all six as opaque text without parsing them.
        /// </summary>
        private string _ResetQuery;
        [PropertyAttribute("ResetQuery")]
        public string ResetQuery
        {
            get
            {
                return _ResetQuery;
            }
            set
            {
                base.SetValue("ResetQuery", value);
                _ResetQuery = value;
            }
        }

        private string _ResetQueryDesign;
        [PropertyAttribute("ResetQueryDesign")]
        public string ResetQueryDesign
        {
            get
            {
                return _ResetQueryDesign;
            }
            set
            {
                base.SetValue("ResetQueryDesign", value);
                _ResetQueryDesign = value;
            }
        }

        private long? _ResetSustained;
        [PropertyAttribute("ResetSustained")]
        public long? ResetSustained
        {
            get
            {
                return _ResetSustained;
            }
            set
            {
                base.SetValue("ResetSustained", value);
                _ResetSustained = value;
            }
        }

        private long? _ResponseTime;
        [PropertyAttribute("ResponseTime")]
        public long? ResponseTime
        {
            get
            {
                return _ResponseTime;
            }
            set
            {
                base.SetValue("ResponseTime", value);
                _ResponseTime = value;
            }
        }

        /// <summary>
        /// Changed on this object only through this setter; the static RevertMigratedAlert below
        /// has no instance, so it cannot refresh this value.
        /// </summary>
        private bool? _Reverted;
        [PropertyAttribute("Reverted")]
        public bool? Reverted
        {
            get
            {
                return _Reverted;
            }
            set
            {
                base.SetValue("Reverted", value);
                _Reverted = value;
            }
        }

        private DateTime? _StartTime;
        [PropertyAttribute("StartTime")]
        public DateTime? StartTime
        {
            get
            {
                return _StartTime;
            }
            set
            {
                base.SetValue("StartTime", value);
                _StartTime = value;
            }
        }

        private string _SuppressionQuery;
        [PropertyAttribute("SuppressionQuery")]
        public string SuppressionQuery
        {
            get
            {
                return _SuppressionQuery;
            }
            set
            {
                base.SetValue("SuppressionQuery", value);
                _SuppressionQuery = value;
            }
        }

        private string _SuppressionQueryDesign;
        [PropertyAttribute("SuppressionQueryDesign")]
        public string SuppressionQueryDesign
        {
            get
            {
                return _SuppressionQueryDesign;
            }
            set
            {
                base.SetValue("SuppressionQueryDesign", value);
                _SuppressionQueryDesign = value;
            }
        }

        private string _TriggerQuery;
        [PropertyAttribute("TriggerQuery")]
        public string TriggerQuery
        {
            get
            {
                return _TriggerQuery;
            }
            set
            {
                base.SetValue("TriggerQuery", value);
                _TriggerQuery = value;
            }
        }

        private string _TriggerQueryDesign;
        [PropertyAttribute("TriggerQueryDesign")]
        public string TriggerQueryDesign
        {
            get
            {
                return _TriggerQueryDesign;
            }
            set
            {
                base.SetValue("TriggerQueryDesign", value);
                _TriggerQueryDesign = value;
            }
        }

        private long? _TriggerSustained;
        [PropertyAttribute("TriggerSustained")]
        public long? TriggerSustained
        {
            get
            {
                return _TriggerSustained;
            }
            set
            {
                base.SetValue("TriggerSustained", value);
                _TriggerSustained = value;
            }
        }

        /// <summary>
        /// Sends the RevertMigratedAlert verb to Orion.AlertDefinitions with the arguments in the
        /// order given and returns the result as T; an object already in memory needs a Read to
        /// show any change this makes.
        /// </summary>
        public static T RevertMigratedAlert<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.AlertDefinitions", "RevertMigratedAlert", parameters);
        }

        /// <summary>
        /// Runs the same verb through Invoke&lt;object&gt; and discards the result.
        /// </summary>
        public static void RevertMigratedAlert(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.AlertDefinitions", "RevertMigratedAlert", parameters);
        }

        /// <summary>
        /// The static form sends the given entity; the instance form below sends this.
        /// </summary>
        public static AlertDefinitions Create(SwisContext db, AlertDefinitions entityToCreate)
        {
            return SwisEntity.Create<AlertDefinitions>(db, "Orion.AlertDefinitions", entityToCreate);
        }

        public AlertDefinitions Create(SwisContext db)
        {
            return SwisEntity.Create<AlertDefinitions>(db, "Orion.AlertDefinitions", this);
        }

        /// <summary>
        /// Reads by Uri alone and returns an AlertDefinitions.
        /// </summary>
        public static AlertDefinitions Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<AlertDefinitions>(db, Uri);
        }

        /// <summary>
        /// Passes only this.Uri, so the current object is not filled; callers must use the returned
        /// instance.
        /// </summary>
        public AlertDefinitions Read(SwisContext db)
        {
            return SwisEntity.Read<AlertDefinitions>(db, this.Uri);
        }

        /// <summary>
        /// A null propertySet is forwarded unchanged, and SwisEntity.Update decides which
        /// properties are written.
        /// </summary>
        public static void Update(SwisContext db, AlertDefinitions entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, AlertDefinitions entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete); 
        }

        /// <summary>
        /// Forwards the whole array in one call, unlike Delete, which takes a single entity.
        /// </summary>
        public static void BulkDelete(SwisContext db, AlertDefinitions[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete); 
        }

        /// <summary>
        /// Deletes the entity this instance represents; the local object keeps its field values.
        /// </summary>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this); 
        }
    }
}
