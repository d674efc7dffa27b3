/*
 * Maps one usage-by-day record onto a typed object holding a date, an instance id, a metric name
 * and a double average-usage value, keyed by InstanceId with MetricName. Each setter passes the
 * new value through SetValue before keeping it in a backing field. The class has no relations, and
 * its create, read, update and delete members forward to the shared Entity helpers with this
 * entity's name or this object.
 */
#pragma warning disable 109, 114, 219, 429, 168, 162
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Linq;
    using global::System.Linq.Expressions;
    using global::System.Threading.Tasks;
    using ValteMex.InformationService.Linq.Plugins.OLM.System;

    [EntityAttribute("Orion.UsageByDays")]
    public class UsageByDays : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        public UsageByDays(): base()
        {
            // Starts empty: unlike the other entities here, no property is given a qualified
            // source field name.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>();
        }

        /// <summary>
        /// Nullable, so null is the value until a date is assigned.
        /// </summary>
        private global::System.Nullable<global::System.DateTime> _DateTime;
        [PropertyAttribute("DateTime")]
        public global::System.Nullable<global::System.DateTime> DateTime
        {
            get
            {
                return this._DateTime;
            }
            set
            {
                   // SetValue runs before the field is written, so a throw leaves the old value in
                   // place.
                   this.SetValue("DateTime", value);
                this._DateTime = value;
            }
        }

        private global::System.Nullable<int> _InstanceId;
        /// <summary>
        /// One of two key properties, with MetricName, so the pair identifies a record.
        /// </summary>
        [PropertyAttribute("InstanceId", Key = true)]
        public global::System.Nullable<int> InstanceId
        {
            get
            {
                return this._InstanceId;
            }
            set
            {
                   this.SetValue("InstanceId", value);
                this._InstanceId = value;
            }
        }

        private string _MetricName;
        /// <summary>
        /// The second key, and the only string among the keys.
        /// </summary>
        [PropertyAttribute("MetricName", Key = true)]
        public string MetricName
        {
            get
            {
                return this._MetricName;
            }
            set
            {
                   this.SetValue("MetricName", value);
                this._MetricName = value;
            }
        }

        /// <summary>
        /// Nullable, so null stays distinct from an assigned 0.0.
        /// </summary>
        private global::System.Nullable<double> _PercentAvgUsage;
        [PropertyAttribute("PercentAvgUsage")]
        public global::System.Nullable<double> PercentAvgUsage
        {
            get
            {
                return this._PercentAvgUsage;
            }
            set
            {
                   this.SetValue("PercentAvgUsage", value);
                this._PercentAvgUsage = value;
            }
        }

        /// <summary>
        /// Passes the entity name literal and the given object to the shared creator.
        /// </summary>
        public static UsageByDays Create(SwisContext db, UsageByDays entityToCreate)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Create<UsageByDays>(db, "Orion.UsageByDays", entityToCreate);
        }

        public UsageByDays Create(SwisContext db)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Create<UsageByDays>(db, "Orion.UsageByDays", this);
        }

        public static UsageByDays Read(SwisContext db, string Uri)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Read<UsageByDays>(db, Uri);
        }

        /// <summary>
        /// Reads by this object's Uri and returns the result. No field here is assigned.
        /// </summary>
        public UsageByDays Read(SwisContext db)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Read<UsageByDays>(db, this.Uri);
        }

        /// <summary>
        /// A null propertySet is the default and is forwarded unchanged.
        /// </summary>
        public static void Update(SwisContext db, UsageByDays entityToUpdate, string[] propertySet = null)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, UsageByDays entityToDelete)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// The array is converted to object[] through covariance without copying. Storing a foreign
        /// type into it later would throw ArrayTypeMismatchException.
        /// </summary>
        public static void BulkDelete(SwisContext db, UsageByDays[] entitiesToDelete)
        {
            SwisContext by = db;
            object[] objects = entitiesToDelete;
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.BulkDelete(by, objects);
        }

        /// <summary>
        /// Instance form of Delete that sends this object.
        /// </summary>
        public void Delete(SwisContext db)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Delete(db, this);
        }

    }

}
