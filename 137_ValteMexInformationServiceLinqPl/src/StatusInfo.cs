/*
 * Maps a status definition, keyed by StatusId, onto typed properties such as name, colour, icon
 * names, ranking, rollup type and UI order. Create, read, update and delete calls are forwarded to
 * SwisEntity under the entity name Orion.StatusInfo. Each setter reports the change through
 * SetValue before storing the value in its backing field, and the getters read only those fields.
 * No navigation properties are declared, so nothing here is loaded on demand or cached.
 */
using ValteMex.InformationService.Linq;
using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
    [EntityAttribute("Orion.StatusInfo")]
    public class StatusInfo : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity {
        /// <summary>
        /// All numeric fields are Nullable&lt;int&gt;, so null marks a value never assigned on this
        /// instance, distinct from zero.
        /// </summary>
        private Nullable<int> _CategoryStatusMap;
        private Nullable<int> _ChildStatusMap;
        private string _Color;
        private string _DefaultIconName;
        private string _DisplayProperties;
        private string _IconPostfix;
        private Nullable<int> _Ranking;
        private Nullable<int> _RollupType;
        private string _ShortDescription;
        private Nullable<int> _StatusId;
        private string _StatusName;
        private Nullable<int> _UiOrder;
        public StatusInfo() {
            // The mapped names carry a dbo.StatusInfo prefix, unlike the Orion.StatusInfo name
            // that Create passes. Each of the twelve declared properties maps to the column of the
            // same name.
            this.propertyMapping = new Dictionary<string, string>() {
                { "CategoryStatusMap", "dbo.StatusInfo.CategoryStatusMap" },
                { "ChildStatusMap", "dbo.StatusInfo.ChildStatusMap" },
                { "Color", "dbo.StatusInfo.Color" },
                { "DefaultIconName", "dbo.StatusInfo.DefaultIconName" },
                { "DisplayProperties", "dbo.StatusInfo.DisplayProperties" },
                { "IconPostfix", "dbo.StatusInfo.IconPostfix" },
                { "Ranking", "dbo.StatusInfo.Ranking" },
                { "RollupType", "dbo.StatusInfo.RollupType" },
                { "ShortDescription", "dbo.StatusInfo.ShortDescription" },
                { "StatusId", "dbo.StatusInfo.StatusId" },
                { "StatusName", "dbo.StatusInfo.StatusName" },
                { "UiOrder", "dbo.StatusInfo.UiOrder" }
            };
        }
        
        /// <summary>
        /// The setter calls SetValue first; if that throws, the backing field keeps its previous
        /// value.
        /// </summary>
        [PropertyAttribute("CategoryStatusMap")]
        public Nullable<int> CategoryStatusMap { 
                get { return this._CategoryStatusMap;  }
                set { this.SetValue("CategoryStatusMap", value); this._CategoryStatusMap = value; }
        }
        
        [PropertyAttribute("ChildStatusMap")]
        public Nullable<int> ChildStatusMap { 
                get { return this._ChildStatusMap;  }
                set { this.SetValue("ChildStatusMap", value); this._ChildStatusMap = value; }
        }
        
        [PropertyAttribute("Color")]
        public string Color { 
                get { return this._Color;  }
                set { this.SetValue("Color", value); this._Color = value; }
        }
        
        [PropertyAttribute("DefaultIconName")]
        public string DefaultIconName { 
                get { return this._DefaultIconName;  }
                set { this.SetValue("DefaultIconName", value); this._DefaultIconName = value; }
        }
        
        [PropertyAttribute("DisplayProperties")]
        public string DisplayProperties { 
                get { return this._DisplayProperties;  }
                set { this.SetValue("DisplayProperties", value); this._DisplayProperties = value; }
        }
        
        [PropertyAttribute("IconPostfix")]
        public string IconPostfix { 
                get { return this._IconPostfix;  }
                set { this.SetValue("IconPostfix", value); this._IconPostfix = value; }
        }
        
        [PropertyAttribute("Ranking")]
        public Nullable<int> Ranking { 
                get { return this._Ranking;  }
                set { this.SetValue("Ranking", value); this._Ranking = value; }
        }
        
        [PropertyAttribute("RollupType")]
        public Nullable<int> RollupType { 
                get { return this._RollupType;  }
                set { this.SetValue("RollupType", value); this._RollupType = value; }
        }
        
        [PropertyAttribute("ShortDescription")]
        public string ShortDescription { 
                get { return this._ShortDescription;  }
                set { this.SetValue("ShortDescription", value); this._ShortDescription = value; }
        }
        
        /// <summary>
        /// Key=true makes StatusId the key property; being nullable, it has no key on a new
        /// instance until one is assigned.
        /// </summary>
        [PropertyAttribute("StatusId", Key=true)]
        public Nullable<int> StatusId { 
                get { return this._StatusId;  }
                set { this.SetValue("StatusId", value); this._StatusId = value; }
        }
        
        [PropertyAttribute("StatusName")]
        public string StatusName { 
                get { return this._StatusName;  }
                set { this.SetValue("StatusName", value); this._StatusName = value; }
        }
        
        [PropertyAttribute("UiOrder")]
        public Nullable<int> UiOrder { 
                get { return this._UiOrder;  }
                set { this.SetValue("UiOrder", value); this._UiOrder = value; }
        }
    
        /// <summary>
        /// Create sends the given entity under Orion.StatusInfo; the instance overload below sends
        /// this object.
        /// </summary>
        public static StatusInfo Create(SwisContext db, StatusInfo entityToCreate) {
            return SwisEntity.Create<StatusInfo>(db, "Orion.StatusInfo", entityToCreate);
        }
        
        public StatusInfo Create(SwisContext db) {
            return SwisEntity.Create<StatusInfo>(db, "Orion.StatusInfo", this);
        }
        
        /// <summary>
        /// The Uri parameter shadows the inherited Uri property here; the instance Read below
        /// passes this.Uri.
        /// </summary>
        public static StatusInfo Read(SwisContext db, string Uri) {
            return SwisEntity.Read<StatusInfo>(db, Uri);
        }
        
        public StatusInfo Read(SwisContext db) {
            return SwisEntity.Read<StatusInfo>(db, Uri);
        }
        
        /// <summary>
        /// propertySet defaults to null and is forwarded as given.
        /// </summary>
        public static void Update(SwisContext db, StatusInfo entityToUpdate, string[] propertySet = null) {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(SwisContext db,string[] propertySet = null) {
            SwisEntity.Update(db, this, propertySet);
        }
        
        public static void Delete(SwisContext db, StatusInfo entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// The array goes to SwisEntity.BulkDelete in a single call.
        /// </summary>
        public static void BulkDelete(SwisContext db, StatusInfo[] entitiesToDelete) {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db) {
            SwisEntity.Delete(db, this);
        }
    }
}
