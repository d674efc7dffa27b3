/*
 * Represents one Orion.ForecastMetrics record as a typed object that LINQ queries over a
 * SwisContext can return and that the SwisEntity helpers can send back. The constructor fills
 * propertyMapping, pairing each scalar property name with a dbo.ForecastMetrics column path. Each
 * scalar setter passes the new value to base.SetValue and then stores it in its own backing field.
 * GetForecastCapacity queries the linked ForecastCapacity records and caches them, and
 * AssociatedForecastCapacity reads that cache, so the getter shows the result of the last
 * GetForecastCapacity call on this instance. The remaining static and instance methods forward the
 * entity and the type name "Orion.ForecastMetrics" to SwisEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    /// <summary>
    /// Keep this name equal to the "Orion.ForecastMetrics" literal that both Create methods pass to
    /// SwisEntity.Create.
    /// </summary>
    [Entity("Orion.ForecastMetrics")]
    public class ForecastMetrics : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public ForecastMetrics()
        {
            // Each key is the same string used in that property's PropertyAttribute and in its
            // SetValue call, and the value is its dbo.ForecastMetrics column path, so renaming a
            // property should keep all three strings matching.
            propertyMapping = new Dictionary<string, string> 
            {
                { "CapacityThresholdSettingID", "dbo.ForecastMetrics.CapacityThresholdSettingID" },
                { "CriticalThresholdSettingID", "dbo.ForecastMetrics.CriticalThresholdSettingID" },
                { "DisplayName", "dbo.ForecastMetrics.DisplayName" },
                { "EntityType", "dbo.ForecastMetrics.EntityType" },
                { "Icon", "dbo.ForecastMetrics.Icon" },
                { "Id", "dbo.ForecastMetrics.Id" },
                { "Name", "dbo.ForecastMetrics.Name" },
                { "SourceDataEntityName", "dbo.ForecastMetrics.SourceDataEntityName" },
                { "ThresholdType", "dbo.ForecastMetrics.ThresholdType" },
                { "UsePeakValues", "dbo.ForecastMetrics.UsePeakValues" },
                { "WarningThresholdSettingID", "dbo.ForecastMetrics.WarningThresholdSettingID" }
            };
        }

        private string _CapacityThresholdSettingID;

        [PropertyAttribute("CapacityThresholdSettingID")]
        public string CapacityThresholdSettingID
        {
            get { return _CapacityThresholdSettingID; }
            set {
                    // The getter reads only the backing field, so it returns whatever this setter
                    // last assigned; the name given to SetValue must match the propertyMapping
                    // key.
                    base.SetValue("CapacityThresholdSettingID", value);
                    _CapacityThresholdSettingID = value;
                }
        }

        private string _CriticalThresholdSettingID;

        [PropertyAttribute("CriticalThresholdSettingID")]
        public string CriticalThresholdSettingID
        {
            get { return _CriticalThresholdSettingID; }
            set {
                    base.SetValue("CriticalThresholdSettingID", value);
                    _CriticalThresholdSettingID = value;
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

        private string _EntityType;

        [PropertyAttribute("EntityType")]
        public string EntityType
        {
            get { return _EntityType; }
            set {
                    base.SetValue("EntityType", value);
                    _EntityType = value;
                }
        }

        private string _Icon;

        [PropertyAttribute("Icon")]
        public string Icon
        {
            get { return _Icon; }
            set {
                    base.SetValue("Icon", value);
                    _Icon = value;
                }
        }

        /// <summary>
        /// Id is an int?, like ThresholdType, so a value that was never set reads as null rather
        /// than 0.
        /// </summary>
        private int? _Id;

        [PropertyAttribute("Id")]
        public int? Id
        {
            get { return _Id; }
            set {
                    base.SetValue("Id", value);
                    _Id = value;
                }
        }

        private string _Name;

        [PropertyAttribute("Name")]
        public string Name
        {
            get { return _Name; }
            set {
                    base.SetValue("Name", value);
                    _Name = value;
                }
        }

        private string _SourceDataEntityName;

        [PropertyAttribute("SourceDataEntityName")]
        public string SourceDataEntityName
        {
            get { return _SourceDataEntityName; }
            set {
                    base.SetValue("SourceDataEntityName", value);
                    _SourceDataEntityName = value;
                }
        }

        private int? _ThresholdType;

        [PropertyAttribute("ThresholdType")]
        public int? ThresholdType
        {
            get { return _ThresholdType; }
            set {
                    base.SetValue("ThresholdType", value);
                    _ThresholdType = value;
                }
        }

        private bool? _UsePeakValues;

        [PropertyAttribute("UsePeakValues")]
        public bool? UsePeakValues
        {
            get { return _UsePeakValues; }
            set {
                    base.SetValue("UsePeakValues", value);
                    _UsePeakValues = value;
                }
        }

        private string _WarningThresholdSettingID;

        [PropertyAttribute("WarningThresholdSettingID")]
        public string WarningThresholdSettingID
        {
            get { return _WarningThresholdSettingID; }
            set {
                    base.SetValue("WarningThresholdSettingID", value);
                    _WarningThresholdSettingID = value;
                }
        }

        /// <summary>
        /// A single linked record held in an auto-property; unlike the scalar properties, assigning
        /// it does not go through SetValue.
        /// </summary>
        [PropertyAttribute("ForecastCapacity", NavigationProperty = true)]
        public ForecastCapacity ForecastCapacity
        {
            get;
            set;
        }

        /// <summary>
        /// Only GetForecastCapacity assigns this field, storing the result as a List&lt;object&gt;
        /// through CastCollection; it stays null until that method has run.
        /// </summary>
        private List<object> _ForecastCapacity;

        [PropertyAttribute("AssociatedForecastCapacity", NavigationPropertyCollection = true)]
        public List<ForecastCapacity> AssociatedForecastCapacity
        {
            get
            {
                // Casts the cached object list back to ForecastCapacity elements. A null result is
                // passed through as null; otherwise ToList returns a new list, so callers who add
                // or remove items do not alter ret.
                List<ForecastCapacity> ret = CastCollection<ForecastCapacity>(_ForecastCapacity);

                if (ret != null)
                    return ret.ToList<ForecastCapacity>();
                else
                    return null;
            }
        }

        /// <summary>
        /// Fails before any query is built if the context is null or Uri is null or empty; an empty
        /// Uri raises the same ArgumentNullException as a missing one.
        /// </summary>
        public List<ForecastCapacity> GetForecastCapacity(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            if (String.IsNullOrEmpty(Uri))
            {
                throw new ArgumentNullException("Uri");
            }

            // ToList runs the query at once, comparing each ForecastCapacity record's
            // ForecastMetrics link with this instance's Uri as it stands at call time; when
            // nothing matches, x is an empty list, not null.
            List<ForecastCapacity> x = ctx.Entity<ForecastCapacity>().Where(p => p.ForecastMetrics.Uri == Uri).ToList<ForecastCapacity>();

            // Overwrites any earlier cache, so AssociatedForecastCapacity shows only this call's
            // records, even if an earlier call returned more.
            _ForecastCapacity = CastCollection<object>(x);

            return x;
        }

        /// <summary>
        /// The static form creates entityToCreate and the instance form below creates this. Both
        /// return what SwisEntity.Create returns, not the argument itself.
        /// </summary>
        public static ForecastMetrics Create(SwisContext db, ForecastMetrics entityToCreate)
        {
            return SwisEntity.Create<ForecastMetrics>(db, "Orion.ForecastMetrics", entityToCreate);
        }

        public ForecastMetrics Create(SwisContext db)
        {
            return SwisEntity.Create<ForecastMetrics>(db, "Orion.ForecastMetrics", this);
        }

        /// <summary>
        /// Reads by an explicit Uri. The instance overload below passes this.Uri as it stands, with
        /// no null check like the one in GetForecastCapacity.
        /// </summary>
        public static ForecastMetrics Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<ForecastMetrics>(db, Uri);
        }

        public ForecastMetrics Read(SwisContext db)
        {
            return SwisEntity.Read<ForecastMetrics>(db, this.Uri);
        }

        /// <summary>
        /// propertySet defaults to null and is forwarded unchanged; no check is made here.
        /// </summary>
        public static void Update(SwisContext db, ForecastMetrics entityToUpdate, string[] propertySet=null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet=null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, ForecastMetrics entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Sends the whole array in one SwisEntity.BulkDelete call instead of calling Delete for
        /// each element.
        /// </summary>
        public static void BulkDelete(SwisContext db, ForecastMetrics[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }


    }
}
