/*
 * Holds one status record keyed by StatusId, with its other values stored as nullable ints and
 * strings. The constructor maps each of the twelve declared properties to a dbo.StatusInfo
 * qualified name. Each setter reports the value to base.SetValue before keeping it in its backing
 * field. Create, Read, Update, Delete and BulkDelete forward to SwisEntity using the type name
 * from the EntityAttribute. The class has no navigation members, so nothing here loads related
 * entities.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    ///<summary>
    ///An entity representing the Orion.StatusInfo SWIS schema entity (type).
    ///</summary>
    [EntityAttribute("Orion.StatusInfo")]
    public class StatusInfo : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public StatusInfo()
        {
            // There is one entry per property declared below, keyed by the same string that
            // property's setter passes to SetValue.
            this.propertyMapping = new Dictionary<string, string>()
            {
                {"CategoryStatusMap", "dbo.StatusInfo.CategoryStatusMap"},
                {"ChildStatusMap", "dbo.StatusInfo.ChildStatusMap"},
                {"Color", "dbo.StatusInfo.Color"},
                {"DefaultIconName", "dbo.StatusInfo.DefaultIconName"},
                {"DisplayProperties", "dbo.StatusInfo.DisplayProperties"},
                {"IconPostfix", "dbo.StatusInfo.IconPostfix"},
                {"Ranking", "dbo.StatusInfo.Ranking"},
                {"RollupType", "dbo.StatusInfo.RollupType"},
                {"ShortDescription", "dbo.StatusInfo.ShortDescription"},
                {"StatusId", "dbo.StatusInfo.StatusId"},
                {"StatusName", "dbo.StatusInfo.StatusName"},
                {"UiOrder", "dbo.StatusInfo.UiOrder"}
            };
        }

        /// <summary>
        /// Each int? field reads null until it is assigned, which keeps an unset value distinct
        /// from 0.
        /// </summary>
        private int? _CategoryStatusMap;
        [PropertyAttribute("CategoryStatusMap", Key = false)]
        public int? CategoryStatusMap
        {
            get { return _CategoryStatusMap; }
            set
            {
                // SetValue comes before the field write, so an exception there leaves
                // CategoryStatusMap unchanged. Every setter in this class uses this order.
                base.SetValue("CategoryStatusMap", value);
                _CategoryStatusMap = value;
            }
        }

        private int? _ChildStatusMap;
        [PropertyAttribute("ChildStatusMap", Key = false)]
        public int? ChildStatusMap
        {
            get { return _ChildStatusMap; }
            set
            {
                base.SetValue("ChildStatusMap", value);
                _ChildStatusMap = value;
            }
        }

        /// <summary>
        /// Color is stored as a string and passed on as given; this class checks no format.
        /// </summary>
        private string _Color;
        [PropertyAttribute("Color", Key = false)]
        public string Color
        {
            get { return _Color; }
            set
            {
                base.SetValue("Color", value);
                _Color = value;
            }
        }

        private string _DefaultIconName;
        [PropertyAttribute("DefaultIconName", Key = false)]
        public string DefaultIconName
        {
            get { return _DefaultIconName; }
            set
            {
                base.SetValue("DefaultIconName", value);
                _DefaultIconName = value;
            }
        }

        private string _DisplayProperties;
        [PropertyAttribute("DisplayProperties", Key = false)]
        public string DisplayProperties
        {
            get { return _DisplayProperties; }
            set
            {
                base.SetValue("DisplayProperties", value);
                _DisplayProperties = value;
            }
        }

        private string _IconPostfix;
        [PropertyAttribute("IconPostfix", Key = false)]
        public string IconPostfix
        {
            get { return _IconPostfix; }
            set
            {
                base.SetValue("IconPostfix", value);
                _IconPostfix = value;
            }
        }

        /// <summary>
        /// Ranking, RollupType and UiOrder are plain int? values that this class neither orders nor
        /// validates.
        /// </summary>
        private int? _Ranking;
        [PropertyAttribute("Ranking", Key = false)]
        public int? Ranking
        {
            get { return _Ranking; }
            set
            {
                base.SetValue("Ranking", value);
                _Ranking = value;
            }
        }

        private int? _RollupType;
        [PropertyAttribute("RollupType", Key = false)]
        public int? RollupType
        {
            get { return _RollupType; }
            set
            {
                base.SetValue("RollupType", value);
                _RollupType = value;
            }
        }

        private string _ShortDescription;
        [PropertyAttribute("ShortDescription", Key = false)]
        public string ShortDescription
        {
            get { return _ShortDescription; }
            set
            {
                base.SetValue("ShortDescription", value);
                _ShortDescription = value;
            }
        }

        /// <summary>
        /// This is the only property marked Key = true, yet Read and the instance methods still
        /// locate records by Uri, not by this ID.
        /// </summary>
        private int? _StatusId;
        [PropertyAttribute("StatusId", Key = true)]
        public int? StatusId
        {
            get { return _StatusId; }
            set
            {
                base.SetValue("StatusId", value);
                _StatusId = value;
            }
        }

        private string _StatusName;
        [PropertyAttribute("StatusName", Key = false)]
        public string StatusName
        {
            get { return _StatusName; }
            set
            {
                base.SetValue("StatusName", value);
                _StatusName = value;
            }
        }

        private int? _UiOrder;
        [PropertyAttribute("UiOrder", Key = false)]
        public int? UiOrder
        {
            get { return _UiOrder; }
            set
            {
                base.SetValue("UiOrder", value);
                _UiOrder = value;
            }
        }

        /// <summary>
        /// Passes the type name and the given instance, and returns whatever SwisEntity.Create
        /// yields; the argument is not updated from that result here.
        /// </summary>
        public static StatusInfo Create(SwisContext db, StatusInfo entityToCreate)
        {
            return SwisEntity.Create<StatusInfo>(db, "Orion.StatusInfo", entityToCreate);
        }

        public StatusInfo Create(SwisContext db)
        {
            return SwisEntity.Create<StatusInfo>(db, "Orion.StatusInfo", this);
        }

        public static StatusInfo Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<StatusInfo>(db, Uri);
        }

        /// <summary>
        /// Reads by this.Uri. A null or empty Uri is passed on as is; this method makes no check
        /// like the ones GetContainer and GetNode make.
        /// </summary>
        public StatusInfo Read(SwisContext db)
        {
            return SwisEntity.Read<StatusInfo>(db, this.Uri);
        }

        /// <summary>
        /// propertySet is forwarded unchanged and is null by default; SwisEntity.Update settles
        /// what it means.
        /// </summary>
        public static void Update(SwisContext db, StatusInfo entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, StatusInfo entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Makes one call with the whole array rather than a Delete for each element.
        /// </summary>
        public static void BulkDelete(SwisContext db, StatusInfo[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
