/*
 * Models the custom-properties record of a volume, keyed by VolumeID, whose only mapping points at
 * dbo.Volumes.VolumeID. GetVolume loads the Volumes whose CustomProperties link has this entity's
 * Uri into _Volume, and AssociatedVolume hands out copies of that cache. A set of static wrappers
 * sends named verbs to Orion.VolumesCustomProperties through SwisEntity.Invoke. Each verb has a
 * generic form that returns the result as T and a void form that discards it. The CRUD members
 * forward to SwisEntity.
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
    /// Model classes for Orion.VolumesCustomProperties
    /// </summary>
    [EntityAttribute("Orion.VolumesCustomProperties")]
    public class VolumesCustomProperties : ValteMex.InformationService.Linq.Plugins.OLM.System.CustomPropertiesEntity, ISwisEntity
    {
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Int32], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<int> _VolumeID;
        
        /// <summary>
        /// Declared ahead of the constructor but has the same role as elsewhere: GetVolume writes
        /// it and AssociatedVolume reads it. It is null until GetVolume runs.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Volume;
        
        public VolumesCustomProperties()
        {
            // The only mapping points at the VolumeID column of dbo.Volumes itself, not at a
            // separate custom-properties column.
            propertyMapping = new Dictionary<string,string>() {
                    {"VolumeID", "dbo.Volumes.VolumeID"},
            };
        }
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Int32], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("VolumeID", Key=true)]
        public global::System.Nullable<int> VolumeID
        {
            // Returns the backing field. Because the attribute marks VolumeID as the key, the
            // value should identify exactly one volume.
            get
            {
                return this._VolumeID;
            }
            // Changing the key goes through SetValue like any other property. Nothing here stops
            // the key being changed after the entity exists.
            set
            {
                this.SetValue("VolumeID", value);
                this._VolumeID = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: ValteMex.Orion.Core.Models.Volumes. 
        /// </summary>
        [PropertyAttribute("Volume", NavigationProperty=true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes Volume
        {
            // Not assigned by GetVolume and not related to the _Volume cache.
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
            // Copies the cached list with ToList on each read, or returns null when there is
            // nothing to cast.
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
        
        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> GetVolume(SwisContext ctx)
        {
            if ((ctx == null))
            {
                throw new ArgumentNullException("ctx");
            }
            // A null or empty Uri would make the filter meaningless, so it is rejected with an
            // exception before any query.
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // Matches Volumes through their CustomProperties navigation. ToList runs the query now
            // and yields a snapshot.
            List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> retVal = (from p in ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes>()
                        where (p.CustomProperties.Uri == this.Uri)
                        select p).ToList();
            // Assigned only after the query has returned, so a failed query keeps the old cache.
            this._Volume = base.CastCollection<object>(retVal);
            return retVal;
        }
        
        /// <summary>
        /// The parameters go to the verb in the order given, with no count or type checks here. T
        /// must fit whatever the verb returns. The verb name string must match the server-side verb
        /// exactly.
        /// </summary>
        public static T CreateCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.VolumesCustomProperties", "CreateCustomProperty", parameters);
        }
        
        /// <summary>
        /// Calls Invoke with object as the result type and drops the result. Use the generic
        /// overload when the return value matters.
        /// </summary>
        public static void CreateCustomProperty(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.VolumesCustomProperties", "CreateCustomProperty", parameters);
        }
        
        /// <summary>
        /// Same pattern as CreateCustomProperty, but for the CreateCustomPropertyWithValues verb.
        /// </summary>
        public static T CreateCustomPropertyWithValues<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.VolumesCustomProperties", "CreateCustomPropertyWithValues", parameters);
        }
        
        public static void CreateCustomPropertyWithValues(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.VolumesCustomProperties", "CreateCustomPropertyWithValues", parameters);
        }
        
        /// <summary>
        /// Sends DeleteCustomProperty with the given parameters, unchecked, and returns the result
        /// cast to T.
        /// </summary>
        public static T DeleteCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.VolumesCustomProperties", "DeleteCustomProperty", parameters);
        }
        
        public static void DeleteCustomProperty(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.VolumesCustomProperties", "DeleteCustomProperty", parameters);
        }
        
        /// <summary>
        /// Forwards ModifyCustomProperty. The parameter order is the caller's responsibility.
        /// </summary>
        public static T ModifyCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.VolumesCustomProperties", "ModifyCustomProperty", parameters);
        }
        
        public static void ModifyCustomProperty(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.VolumesCustomProperties", "ModifyCustomProperty", parameters);
        }
        
        /// <summary>
        /// Forwards ValidateCustomProperty and returns its result as T. The void overload below
        /// discards that result.
        /// </summary>
        public static T ValidateCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.VolumesCustomProperties", "ValidateCustomProperty", parameters);
        }
        
        public static void ValidateCustomProperty(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.VolumesCustomProperties", "ValidateCustomProperty", parameters);
        }

        /// <summary>
        /// The type name string repeats the EntityAttribute value and has to stay in step with it.
        /// </summary>
        public static VolumesCustomProperties Create(SwisContext db, VolumesCustomProperties entityToCreate)
        {
            return SwisEntity.Create<VolumesCustomProperties>(db, "Orion.VolumesCustomProperties", entityToCreate);
        }
        
        public VolumesCustomProperties Create(SwisContext db)
        {
            return SwisEntity.Create<VolumesCustomProperties>(db, "Orion.VolumesCustomProperties", this);
        }

        /// <summary>
        /// Reads by an explicit Uri. The instance overload uses this.Uri and leaves this object's
        /// fields unchanged.
        /// </summary>
        public static VolumesCustomProperties Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<VolumesCustomProperties>(db, Uri);;
        }
        
        public VolumesCustomProperties Read(SwisContext db)
        {
            return SwisEntity.Read<VolumesCustomProperties>(db, this.Uri);;
        }

        /// <summary>
        /// A null propertySet is the default and is forwarded as is.
        /// </summary>
        public static void Update(SwisContext db, VolumesCustomProperties entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, (entityToUpdate), propertySet);
        }
        
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, (this), propertySet);
        }

        public static void Delete(SwisContext db, VolumesCustomProperties entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Hands the whole array to SwisEntity in one call.
        /// </summary>
        public static void BulkDelete(SwisContext db, VolumesCustomProperties[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
