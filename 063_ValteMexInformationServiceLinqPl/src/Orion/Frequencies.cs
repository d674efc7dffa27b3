/*
 * Represents one Orion.Frequencies record as a typed object with CronExpression,
 * CronExpressionTimeZoneInfo, Description, DisplayName, Duration, EnabledDuringTimePeriod,
 * StartTime, EndTime and FrequencyID, for use in SwisContext queries and with the SwisEntity
 * helpers. The constructor pairs each scalar property name with a dbo.Frequencies column path.
 * Every setter passes the value to base.SetValue and then stores it in a backing field, which the
 * getter returns. Three server verbs, DeleteFrequencies, SaveReportFrequencies and
 * SaveTimePeriodFrequencies, are exposed as static pairs that forward an untyped argument list to
 * SwisEntity.Invoke under the name "Orion.Frequencies". Unlike the other entity classes here, it
 * has no navigation properties.
 */
using System;
using System.Collections.Generic;

using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    /// <summary>
    /// Keep this name equal to the "Orion.Frequencies" literal used by both Create methods and by
    /// every Invoke wrapper.
    /// </summary>
    [Entity("Orion.Frequencies")]
    public class Frequencies : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public Frequencies()
        {
            // The keys match the PropertyAttribute names and SetValue strings one for one; a
            // property left out of this dictionary would have no column path.
            propertyMapping = new Dictionary<string, string> 
            {
                { "CronExpression", "dbo.Frequencies.CronExpression" },
                { "CronExpressionTimeZoneInfo", "dbo.Frequencies.CronExpressionTimeZoneInfo" },
                { "Description", "dbo.Frequencies.Description" },
                { "DisplayName", "dbo.Frequencies.DisplayName" },
                { "Duration", "dbo.Frequencies.Duration" },
                { "EnabledDuringTimePeriod", "dbo.Frequencies.EnabledDuringTimePeriod" },
                { "EndTime", "dbo.Frequencies.EndTime" },
                { "FrequencyID", "dbo.Frequencies.FrequencyID" },
                { "StartTime", "dbo.Frequencies.StartTime" }
            };
        }

        private string _CronExpression;

        [PropertyAttribute("CronExpression")]
        public string CronExpression
        {
            get { return _CronExpression; }
            set {
                    base.SetValue("CronExpression", value);
                    _CronExpression = value;
                }
        }

        private string _CronExpressionTimeZoneInfo;

        [PropertyAttribute("CronExpressionTimeZoneInfo")]
        public string CronExpressionTimeZoneInfo
        {
            get { return _CronExpressionTimeZoneInfo; }
            set {
                    base.SetValue("CronExpressionTimeZoneInfo", value);
                    _CronExpressionTimeZoneInfo = value;
                }
        }

        private string _Description;

        [PropertyAttribute("Description")]
        public string Description
        {
            get { return _Description; }
            set {
                    base.SetValue("Description", value);
                    _Description = value;
                }
        }

        private string _DisplayName;

        [PropertyAttribute("DisplayName")]
        public string DisplayName
        {
            get { return _DisplayName; }
            set {
                    base.SetValue("DisplayName", value);
                    _DisplayName = value;
                }
        }

        /// <summary>
        /// Duration is a long?, while StartTime and EndTime are DateTime?; nothing in this class
        /// relates the three values or checks StartTime against EndTime.
        /// </summary>
        private long? _Duration;

        [PropertyAttribute("Duration")]
        public long? Duration
        {
            get { return _Duration; }
            set {
                    base.SetValue("Duration", value);
                    _Duration = value;
                }
        }

        private bool? _EnabledDuringTimePeriod;

        [PropertyAttribute("EnabledDuringTimePeriod")]
        public bool? EnabledDuringTimePeriod
        {
            get { return _EnabledDuringTimePeriod; }
            set {
                    base.SetValue("EnabledDuringTimePeriod", value);
                    _EnabledDuringTimePeriod = value;
                }
        }

        private DateTime? _EndTime;

        [PropertyAttribute("EndTime")]
        public DateTime? EndTime
        {
            get { return _EndTime; }
            set {
                    base.SetValue("EndTime", value);
                    _EndTime = value;
                }
        }

        private int? _FrequencyID;

        /// <summary>
        /// FrequencyID is the only property in this class tagged with Key = true.
        /// </summary>
        [PropertyAttribute("FrequencyID", Key = true)]
        public int? FrequencyID
        {
            get { return _FrequencyID; }
            set {
                    base.SetValue("FrequencyID", value);
                    _FrequencyID = value;
                }
        }

        private DateTime? _StartTime;

        [PropertyAttribute("StartTime")]
        public DateTime? StartTime
        {
            get { return _StartTime; }
            set {
                    base.SetValue("StartTime", value);
                    _StartTime = value;
                }
        }

        /// <summary>
        /// The generic form returns the verb's result as T, as produced by SwisEntity.Invoke. The
        /// parameters are passed on in the order given, with no count or type check here, so they
        /// must match what the DeleteFrequencies verb takes.
        /// </summary>
        public static T DeleteFrequencies<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Frequencies", "DeleteFrequencies", parameters);
        }

        /// <summary>
        /// Makes the same call with T fixed to object and drops the result, for callers that need
        /// only the effect of the verb.
        /// </summary>
        public static void DeleteFrequencies(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Frequencies", "DeleteFrequencies", parameters);
        }
        /// <summary>
        /// SaveReportFrequencies follows the same two-overload pattern; only the verb name string
        /// differs from DeleteFrequencies.
        /// </summary>
        public static T SaveReportFrequencies<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Frequencies", "SaveReportFrequencies", parameters);
        }

        /// <summary>
        /// This overload discards the verb's result; use the generic form above when the result is
        /// needed.
        /// </summary>
        public static void SaveReportFrequencies(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Frequencies", "SaveReportFrequencies", parameters);
        }
        /// <summary>
        /// The same pattern again, for the SaveTimePeriodFrequencies verb.
        /// </summary>
        public static T SaveTimePeriodFrequencies<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Frequencies", "SaveTimePeriodFrequencies", parameters);
        }

        public static void SaveTimePeriodFrequencies(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Frequencies", "SaveTimePeriodFrequencies", parameters);
        }
        /// <summary>
        /// In the Create and Read pairs, the static forms take their target explicitly and the
        /// instance forms use this or this.Uri.
        /// </summary>
        public static Frequencies Create(SwisContext db, Frequencies entityToCreate)
        {
            return SwisEntity.Create<Frequencies>(db, "Orion.Frequencies", entityToCreate);
        }

        public Frequencies Create(SwisContext db)
        {
            return SwisEntity.Create<Frequencies>(db, "Orion.Frequencies", this);
        }

        public static Frequencies Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Frequencies>(db, Uri);
        }

        public Frequencies Read(SwisContext db)
        {
            return SwisEntity.Read<Frequencies>(db, this.Uri);
        }

        /// <summary>
        /// propertySet is null when omitted and is forwarded as is.
        /// </summary>
        public static void Update(SwisContext db, Frequencies entityToUpdate, string[] propertySet=null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet=null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, Frequencies entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Carries the whole array in one BulkDelete call.
        /// </summary>
        public static void BulkDelete(SwisContext db, Frequencies[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }


    }
}
