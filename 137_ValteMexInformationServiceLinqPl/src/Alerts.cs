/*
 * Represents an alert definition as a typed object whose properties map to dbo.Alerts columns, and
 * forwards create, read, update, delete and two server-side verbs to SwisEntity under the entity
 * name Orion.Alerts. Each setter hands the new value to the base class through SetValue and then
 * stores it in a private backing field, which the getter returns unchanged. AlertID and EngineID
 * are both marked as keys, so an alert is identified by that pair. The string Orion.Alerts appears
 * in the attribute and in every forwarding call, so renaming the entity means changing each
 * occurrence.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins.OLM;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.Alerts")]
    public class Alerts : Entity, ISwisEntity
    {

        public Alerts()
        {
			// Most entries pair a property with the dbo.Alerts column of the same name, but
			// Description maps to AlertDescription, Name to AlertName, and PropertyID to a column
			// spelled propertyID. For example, setting Description to "Disk full" passes
			// ("Description", "Disk full") to SetValue, and this table pairs the key "Description"
			// with dbo.Alerts.AlertDescription. A key here must match the string used in SetValue
			// and PropertyAttribute for that property.
			propertyMapping = new Dictionary<string, string>
			{
			    {"AlertDefID",  "dbo.Alerts.AlertDefID" },
			    {"AlertID",  "dbo.Alerts.AlertID" },
			    {"DOW",  "dbo.Alerts.DOW" },
			    {"Description",  "dbo.Alerts.AlertDescription" },
			    {"EMailAddresses",  "dbo.Alerts.EMailAddresses" },
			    {"Enabled",  "dbo.Alerts.Enabled" },
			    {"EndTime",  "dbo.Alerts.EndTime" },
			    {"EngineID",  "dbo.Alerts.EngineID" },
			    {"Frequency",  "dbo.Alerts.Frequency" },
			    {"LogFile",  "dbo.Alerts.LogFile" },
			    {"LogMessage",  "dbo.Alerts.LogMessage" },
			    {"Name",  "dbo.Alerts.AlertName" },
			    {"NetObjects",  "dbo.Alerts.NetObjects" },
			    {"ReplyAddress",  "dbo.Alerts.ReplyAddress" },
			    {"ReplyName",  "dbo.Alerts.ReplyName" },
			    {"Reset",  "dbo.Alerts.Reset" },
			    {"ResetMessageTemplate",  "dbo.Alerts.ResetMessageTemplate" },
			    {"ResetSubjectTemplate",  "dbo.Alerts.ResetSubjectTemplate" },
			    {"Reverted",  "dbo.Alerts.Reverted" },
			    {"ShellReset",  "dbo.Alerts.ShellReset" },
			    {"ShellTrigger",  "dbo.Alerts.ShellTrigger" },
			    {"StartTime",  "dbo.Alerts.StartTime" },
			    {"Suppression",  "dbo.Alerts.Suppression" },
			    {"SuppressionType",  "dbo.Alerts.SuppressionType" },
			    {"Sustained",  "dbo.Alerts.Sustained" },
			    {"Trigger",  "dbo.Alerts.Trigger" },
			    {"TriggerMessageTemplate",  "dbo.Alerts.TriggerMessageTemplate" },
			    {"TriggerSubjectTemplate",  "dbo.Alerts.TriggerSubjectTemplate" },
			    {"PropertyID",  "dbo.Alerts.propertyID" }
			};
        }

        /// <summary>
        /// Nullable Guid, so an alert with no definition ID assigned holds null rather than
        /// Guid.Empty.
        /// </summary>
        private Guid? _AlertDefID;
        [PropertyAttribute("AlertDefID")]
        public Guid? AlertDefID
        {
            get
            {
                return _AlertDefID;
            }
            set
            {
                // SetValue is called before the field is assigned, so if it throws, the getter
                // still returns the previous value.
                base.SetValue("AlertDefID", value);
                _AlertDefID = value;
            }
        }
        private int? _AlertID;
        /// <summary>
        /// One half of the composite key; EngineID is the other property marked with Key = true.
        /// </summary>
        [PropertyAttribute("AlertID", Key = true)]
        public int? AlertID
        {
            get
            {
                return _AlertID;
            }
            set
            {
                base.SetValue("AlertID", value);
                _AlertID = value;
            }
        }
        /// <summary>
        /// Kept as a raw string; nothing in this class parses or checks its contents.
        /// </summary>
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
        private string _EMailAddresses;
        [PropertyAttribute("EMailAddresses")]
        public string EMailAddresses
        {
            get
            {
                return _EMailAddresses;
            }
            set
            {
                base.SetValue("EMailAddresses", value);
                _EMailAddresses = value;
            }
        }
        /// <summary>
        /// A bool? has three states, and null here means no value has been assigned, which is
        /// distinct from false.
        /// </summary>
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
        /// <summary>
        /// Stored exactly as assigned; this class does not convert the DateTime kind or time zone.
        /// </summary>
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
        private int? _EngineID;
        /// <summary>
        /// Marked with Key = true like AlertID, so both values take part in identifying the row.
        /// </summary>
        [PropertyAttribute("EngineID", Key = true)]
        public int? EngineID
        {
            get
            {
                return _EngineID;
            }
            set
            {
                base.SetValue("EngineID", value);
                _EngineID = value;
            }
        }
        /// <summary>
        /// Plain nullable integer; no unit or range is enforced by this class.
        /// </summary>
        private int? _Frequency;
        [PropertyAttribute("Frequency")]
        public int? Frequency
        {
            get
            {
                return _Frequency;
            }
            set
            {
                base.SetValue("Frequency", value);
                _Frequency = value;
            }
        }
        private string _LogFile;
        [PropertyAttribute("LogFile")]
        public string LogFile
        {
            get
            {
                return _LogFile;
            }
            set
            {
                base.SetValue("LogFile", value);
                _LogFile = value;
            }
        }
        private string _LogMessage;
        [PropertyAttribute("LogMessage")]
        public string LogMessage
        {
            get
            {
                return _LogMessage;
            }
            set
            {
                base.SetValue("LogMessage", value);
                _LogMessage = value;
            }
        }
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
        private string _NetObjects;
        [PropertyAttribute("NetObjects")]
        public string NetObjects
        {
            get
            {
                return _NetObjects;
            }
            set
            {
                base.SetValue("NetObjects", value);
                _NetObjects = value;
            }
        }
        /// <summary>
        /// Declared between NetObjects and ReplyAddress while its mapping entry comes last in the
        /// constructor table; dictionary lookups do not depend on that order.
        /// </summary>
        private int? _PropertyID;
        [PropertyAttribute("PropertyID")]
        public int? PropertyID
        {
            get
            {
                return _PropertyID;
            }
            set
            {
                base.SetValue("PropertyID", value);
                _PropertyID = value;
            }
        }
        private string _ReplyAddress;
        [PropertyAttribute("ReplyAddress")]
        public string ReplyAddress
        {
            get
            {
                return _ReplyAddress;
            }
            set
            {
                base.SetValue("ReplyAddress", value);
                _ReplyAddress = value;
            }
        }
        private string _ReplyName;
        [PropertyAttribute("ReplyName")]
        public string ReplyName
        {
            get
            {
                return _ReplyName;
            }
            set
            {
                base.SetValue("ReplyName", value);
                _ReplyName = value;
            }
        }
        private string _Reset;
        [PropertyAttribute("Reset")]
        public string Reset
        {
            get
            {
                return _Reset;
            }
            set
            {
                base.SetValue("Reset", value);
                _Reset = value;
            }
        }
        private string _ResetMessageTemplate;
        [PropertyAttribute("ResetMessageTemplate")]
        public string ResetMessageTemplate
        {
            get
            {
                return _ResetMessageTemplate;
            }
            set
            {
                base.SetValue("ResetMessageTemplate", value);
                _ResetMessageTemplate = value;
            }
        }
        private string _ResetSubjectTemplate;
        [PropertyAttribute("ResetSubjectTemplate")]
        public string ResetSubjectTemplate
        {
            get
            {
                return _ResetSubjectTemplate;
            }
            set
            {
                base.SetValue("ResetSubjectTemplate", value);
                _ResetSubjectTemplate = value;
            }
        }
        /// <summary>
        /// Three-state flag like Enabled, with null standing for no assigned value.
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
        private string _ShellReset;
        [PropertyAttribute("ShellReset")]
        public string ShellReset
        {
            get
            {
                return _ShellReset;
            }
            set
            {
                base.SetValue("ShellReset", value);
                _ShellReset = value;
            }
        }
        private string _ShellTrigger;
        [PropertyAttribute("ShellTrigger")]
        public string ShellTrigger
        {
            get
            {
                return _ShellTrigger;
            }
            set
            {
                base.SetValue("ShellTrigger", value);
                _ShellTrigger = value;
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
        private string _Suppression;
        [PropertyAttribute("Suppression")]
        public string Suppression
        {
            get
            {
                return _Suppression;
            }
            set
            {
                base.SetValue("Suppression", value);
                _Suppression = value;
            }
        }
        private string _SuppressionType;
        [PropertyAttribute("SuppressionType")]
        public string SuppressionType
        {
            get
            {
                return _SuppressionType;
            }
            set
            {
                base.SetValue("SuppressionType", value);
                _SuppressionType = value;
            }
        }
        /// <summary>
        /// Nullable integer passed through as is; zero and null are different values here.
        /// </summary>
        private int? _Sustained;
        [PropertyAttribute("Sustained")]
        public int? Sustained
        {
            get
            {
                return _Sustained;
            }
            set
            {
                base.SetValue("Sustained", value);
                _Sustained = value;
            }
        }
        private string _Trigger;
        [PropertyAttribute("Trigger")]
        public string Trigger
        {
            get
            {
                return _Trigger;
            }
            set
            {
                base.SetValue("Trigger", value);
                _Trigger = value;
            }
        }
        private string _TriggerMessageTemplate;
        [PropertyAttribute("TriggerMessageTemplate")]
        public string TriggerMessageTemplate
        {
            get
            {
                return _TriggerMessageTemplate;
            }
            set
            {
                base.SetValue("TriggerMessageTemplate", value);
                _TriggerMessageTemplate = value;
            }
        }
        private string _TriggerSubjectTemplate;
        [PropertyAttribute("TriggerSubjectTemplate")]
        public string TriggerSubjectTemplate
        {
            get
            {
                return _TriggerSubjectTemplate;
            }
            set
            {
                base.SetValue("TriggerSubjectTemplate", value);
                _TriggerSubjectTemplate = value;
            }
        }
        /// <summary>
        /// Generic form of the MigrateAllBasicAlerts verb: parameters are passed straight to
        /// SwisEntity.Invoke together with the entity and verb names, and the result comes back as
        /// T.
        /// </summary>
        static public T MigrateAllBasicAlerts<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Alerts", "MigrateAllBasicAlerts", parameters);
        }

        /// <summary>
        /// Same verb invoked with object as the result type; the result is discarded for callers
        /// that need no return value.
        /// </summary>
        static public void MigrateAllBasicAlerts(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Alerts", "MigrateAllBasicAlerts", parameters);
        }
        /// <summary>
        /// Verbs are static and take no entity instance, so whatever identifies the alert has to be
        /// supplied inside parameters.
        /// </summary>
        static public T MigrateBasicAlert<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Alerts", "MigrateBasicAlert", parameters);
        }

        static public void MigrateBasicAlert(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Alerts", "MigrateBasicAlert", parameters);
        }
        /// <summary>
        /// Static form that creates from a supplied instance; the instance form below passes this
        /// instead.
        /// </summary>
        static public Alerts Create(SwisContext db, Alerts entityToCreate)
        {
            return SwisEntity.Create<Alerts>(db, "Orion.Alerts", entityToCreate);
        }

        public Alerts Create(SwisContext db)
        {
            return SwisEntity.Create<Alerts>(db, "Orion.Alerts", this);
        }
        /// <summary>
        /// The Uri parameter hides the inherited Uri property inside this method, so only the
        /// argument is used.
        /// </summary>
        static public Alerts Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Alerts>(db, Uri);
        }

        /// <summary>
        /// Uses this instance's inherited Uri, so the instance must already hold the URI of the row
        /// to read.
        /// </summary>
        public Alerts Read(SwisContext db)
        {
            return SwisEntity.Read<Alerts>(db, Uri);
        }
        /// <summary>
        /// propertySet is passed through unchanged, including its default of null.
        /// </summary>
        static public void Update(SwisContext db, Alerts entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// Instance form of Update that passes this as the entity to update.
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        static public void Delete(SwisContext db, Alerts entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// The typed array is assigned to object[] through array covariance and is not copied.
        /// Storing anything other than an Alerts into that object[] would throw
        /// ArrayTypeMismatchException.
        /// </summary>
        static public void BulkDelete(SwisContext db, Alerts[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);

        }

        /// <summary>
        /// Deletes by way of this instance, so it must identify the row to remove.
        /// </summary>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
