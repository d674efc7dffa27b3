/*
 * Wraps a SysLog facility record made of a byte-sized key code and a name. The constructor maps
 * both properties to dbo.SysLogFacilities qualified names. Each setter hands the value to
 * base.SetValue before storing it, and Create, Read, Update, Delete and BulkDelete forward to
 * SwisEntity.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    ///<summary>
    ///An entity representing the Orion.SysLogFacilities SWIS schema entity (type).
    ///</summary>
    [EntityAttribute("Orion.SysLogFacilities")]
    public class SysLogFacilities : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public SysLogFacilities()
        {
            this.propertyMapping = new Dictionary<string, string>()
            {
                {"FacilityCode", "dbo.SysLogFacilities.FacilityCode"},
                {"FacilityName", "dbo.SysLogFacilities.FacilityName"}
            };
        }

        /// <summary>
        /// A byte? holds 0 through 255 or null. An int from a caller needs an explicit cast, and in
        /// unchecked code (byte)256 becomes 0.
        /// </summary>
        private byte? _FacilityCode;
        [PropertyAttribute("FacilityCode", Key = true)]
        public byte? FacilityCode
        {
            get { return _FacilityCode; }
            set
            {
                // SetValue runs before the field changes, so if it throws, FacilityCode keeps its
                // previous value.
                base.SetValue("FacilityCode", value);
                _FacilityCode = value;
            }
        }

        private string _FacilityName;
        [PropertyAttribute("FacilityName", Key = false)]
        public string FacilityName
        {
            get { return _FacilityName; }
            set
            {
                base.SetValue("FacilityName", value);
                _FacilityName = value;
            }
        }

        /// <summary>
        /// Passes the same type name as the EntityAttribute and returns SwisEntity.Create's result;
        /// the argument itself is not reassigned here.
        /// </summary>
        public static SysLogFacilities Create(SwisContext db, SysLogFacilities entityToCreate)
        {
            return SwisEntity.Create<SysLogFacilities>(db, "Orion.SysLogFacilities", entityToCreate);
        }

        public SysLogFacilities Create(SwisContext db)
        {
            return SwisEntity.Create<SysLogFacilities>(db, "Orion.SysLogFacilities", this);
        }

        /// <summary>
        /// Looks up the record by Uri, not by FacilityCode.
        /// </summary>
        public static SysLogFacilities Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<SysLogFacilities>(db, Uri);
        }

        public SysLogFacilities Read(SwisContext db)
        {
            return SwisEntity.Read<SysLogFacilities>(db, this.Uri);
        }

        /// <summary>
        /// A null propertySet is the default, and it is forwarded unchanged.
        /// </summary>
        public static void Update(SwisContext db, SysLogFacilities entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, SysLogFacilities entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, SysLogFacilities[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
