/*
 * Models a volume's web URI record: nullable NodeID and VolumeID plus a string WebUri. Each value
 * is stored in a backing field after its setter calls SetValue with the property name. The
 * constructor maps those three names to dbo.VolumeWebUri columns. GetVolume queries the
 * SwisContext for the Volumes whose WebUri link has this entity's Uri and caches them in _Volume,
 * which AssociatedVolume copies out. The CRUD members forward to SwisEntity with the type name
 * Orion.VolumeWebUri.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Runtime.Serialization;
    using global::System.Text;
    using ValteMex.InformationService.Linq;
    using ValteMex.InformationService.Linq.Plugins;
    using ValteMex.InformationService.Contract2;
    using ValteMex.InformationService.Linq.Plugins.OLM;
    
    
    /// <summary>
    /// Model classes for Orion.VolumeWebUri
    /// </summary>
    [EntityAttribute("Orion.VolumeWebUri")]
    public class VolumeWebUri : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Int32], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<int> _NodeID;
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Int32], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("NodeID")]
        public global::System.Nullable<int> NodeID
        {
            get
            {
                return this._NodeID;
            }
            // SetValue is called before the field changes, as in every setter here. The name
            // string must match the attribute and the mapping key.
            set
            {
                this.SetValue("NodeID", value);
                this._NodeID = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Int32], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<int> _VolumeID;
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Int32], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("VolumeID")]
        public global::System.Nullable<int> VolumeID
        {
            get
            {
                return this._VolumeID;
            }
            set
            {
                this.SetValue("VolumeID", value);
                this._VolumeID = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: System.String. 
        /// </summary>
        private string _WebUri;
        
        /// <summary>
        /// 
        /// SWQL Type: System.String. 
        /// </summary>
        [PropertyAttribute("WebUri")]
        public string WebUri
        {
            get
            {
                return this._WebUri;
            }
            // WebUri is a plain reference-type string, so null and empty both reach SetValue and
            // the field. No format check is made in this class.
            set
            {
                this.SetValue("WebUri", value);
                this._WebUri = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: ValteMex.Orion.Core.Models.Volumes. 
        /// </summary>
        [PropertyAttribute("Volume", NavigationProperty=true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes Volume
        {
            // An auto-property that is never filled by GetVolume and is independent of the _Volume
            // cache.
            get;
            set;
        }
        
        /// <summary>
        /// 
        /// SWQL Type: ValteMex.Orion.Core.Models.Volumes. 
        /// </summary>
        [PropertyAttribute("AssociatedVolume", NavigationPropertyCollection=true)]
        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> AssociatedVolume
        {
            // Returns a fresh copy of the list cached by the last GetVolume call, or null. A
            // caller's changes to the copy never reach _Volume.
            get
            {
                List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> _AssociatedVolume = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes>(this._Volume);
                if ((_AssociatedVolume != null))
                {
                    return _AssociatedVolume.ToList();
                }
                else
                {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Replaced on each GetVolume call. It stays null until the first call.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Volume;

        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> GetVolume(SwisContext ctx)
        {
            if ((ctx == null))
            {
                throw new ArgumentNullException("ctx");
            }
            // The filter below compares against this Uri, so a missing Uri is rejected before
            // querying.
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // Matches Volumes through their WebUri navigation. ToList runs the query immediately,
            // so the result is fixed at call time.
            List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> retVal = (from p in ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes>()
                        where (p.WebUri.Uri == this.Uri)
                        select p).ToList();
            this._Volume = base.CastCollection<object>(retVal);
            return retVal;
        }
        
        public VolumeWebUri()
        {
            // Each of the three keys has a property of the same name declared in this class, and
            // each column keeps that name.
            propertyMapping = new Dictionary<string,string>() {
                    {"NodeID", "dbo.VolumeWebUri.NodeID"},
                    {"VolumeID", "dbo.VolumeWebUri.VolumeID"},
                    {"WebUri", "dbo.VolumeWebUri.WebUri"},
            };
        }
        
        /// <summary>
        /// The string must match the EntityAttribute value. The instance overload below passes this
        /// instead of a separate entity.
        /// </summary>
        public static VolumeWebUri Create(SwisContext db, VolumeWebUri entityToCreate)
        {
            return SwisEntity.Create<VolumeWebUri>(db, "Orion.VolumeWebUri", entityToCreate);
        }
        
        public VolumeWebUri Create(SwisContext db)
        {
            return SwisEntity.Create<VolumeWebUri>(db, "Orion.VolumeWebUri", this);
        }

        /// <summary>
        /// Only the Uri is passed, so no existing instance is read or modified.
        /// </summary>
        public static VolumeWebUri Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<VolumeWebUri>(db, Uri);;
        }
        
        public VolumeWebUri Read(SwisContext db)
        {
            return SwisEntity.Read<VolumeWebUri>(db, this.Uri);;
        }

        /// <summary>
        /// propertySet is optional and is forwarded unchanged, including when it is null.
        /// </summary>
        public static void Update(SwisContext db, VolumeWebUri entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, (entityToUpdate), propertySet);
        }
        
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, (this), propertySet);
        }

        public static void Delete(SwisContext db, VolumeWebUri entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// The entire array goes to SwisEntity in one call.
        /// </summary>
        public static void BulkDelete(SwisContext db, VolumeWebUri[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
