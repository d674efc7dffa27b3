/*
 * Represents one Orion.ElementInfo record with two scalar properties, ElementType and
 * MaxElementCount. Each setter passes the value to the inherited SetValue and then stores it in a
 * backing field. The constructor maps both names to Orion.ElementInfo-qualified strings rather
 * than dbo-qualified ones. Create, Read, Update, Delete and BulkDelete forward to SwisEntity in
 * static and instance forms. No property here is flagged Key.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    
    /// <summary>
    /// Defines the element.
    /// </summary>
    [Entity("Orion.ElementInfo")]
    public class ElementInfo : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public ElementInfo()
        {
            // Both entries share the Orion.ElementInfo prefix that also names the entity, unlike
            // the dbo.DiscoveryProfiles strings in the other entity.
            propertyMapping = new Dictionary<string, string> { 
                {"ElementType", "Orion.ElementInfo.ElementType"},
                {"MaxElementCount", "Orion.ElementInfo.MaxElementCount"},
                
            };
        }
        
        private String _ElementType;
        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        [Property("ElementType")]
        public String ElementType
        {
            get		
            { 
                return this._ElementType;
            }
            set	
            {
                this.SetValue("ElementType", value);
                _ElementType = value;
            }
        }
        
        private Nullable<Int32> _MaxElementCount;
        /// <summary>
        /// Maximum element count.
        /// </summary>
        [Property("MaxElementCount")]
        public Nullable<Int32> MaxElementCount
        {
            get		
            { 
                return this._MaxElementCount;
            }
            // SetValue sees the new count before the backing field changes, the same order every
            // setter here follows.
            set	
            {
                this.SetValue("MaxElementCount", value);
                _MaxElementCount = value;
            }
        }
        
        
        public static ElementInfo Create(SwisContext db, ElementInfo entityToCreate)
		{
			return SwisEntity.Create<ElementInfo>(db, "Orion.ElementInfo", entityToCreate);
		}
		public ElementInfo Create(SwisContext db)
		{
			return SwisEntity.Create<ElementInfo>(db, "Orion.ElementInfo", this);
		}
        
		public static ElementInfo Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<ElementInfo>(db, Uri);
		}
		/// <summary>
		/// Uses this object's Uri. The result is returned, and this object's fields are not
		/// assigned.
		/// </summary>
		public ElementInfo Read(SwisContext db)
		{
			return SwisEntity.Read<ElementInfo>(db, this.Uri);
		}
        
		public static void Update(SwisContext db, ElementInfo entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}
        
		public static void Delete(SwisContext db, ElementInfo entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}
        
        /// <summary>
        /// Array covariance lets the as-cast hand the same array to SwisEntity.BulkDelete. A null
        /// argument stays null.
        /// </summary>
        public static void BulkDelete(SwisContext db, ElementInfo[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete as object[]);
		}
        
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
		
    }
}
