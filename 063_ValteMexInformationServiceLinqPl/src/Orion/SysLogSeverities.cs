/*
 * Wraps a SysLog severity record made of a byte-sized key code and a name. Its constructor maps
 * both to dbo.SysLogSeverities qualified names. Each setter passes the new value to base.SetValue
 * and then stores it, and Create, Read, Update, Delete and BulkDelete only forward to SwisEntity.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    ///<summary>
    ///An entity representing the Orion.SysLogSeverities SWIS schema entity (type).
    ///</summary>
    [EntityAttribute("Orion.SysLogSeverities")]
    public class SysLogSeverities : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public SysLogSeverities()
        {
            this.propertyMapping = new Dictionary<string, string>()
            {
                {"SeverityCode", "dbo.SysLogSeverities.SeverityCode"},
                {"SeverityName", "dbo.SysLogSeverities.SeverityName"}
            };
        }

        /// <summary>
        /// A nullable byte is null until assigned, otherwise 0 to 255. In unchecked code, (byte)300
        /// wraps to 44 before it reaches SetValue.
        /// </summary>
        private byte? _SeverityCode;
        [PropertyAttribute("SeverityCode", Key = true)]
        public byte? SeverityCode
        {
            get { return _SeverityCode; }
            set
            {
                // The base class sees the value first, so an exception from SetValue leaves
                // _SeverityCode unchanged.
                base.SetValue("SeverityCode", value);
                _SeverityCode = value;
            }
        }

        private string _SeverityName;
        [PropertyAttribute("SeverityName", Key = false)]
        public string SeverityName
        {
            get { return _SeverityName; }
            set
            {
                base.SetValue("SeverityName", value);
                _SeverityName = value;
            }
        }

        /// <summary>
        /// The type name string matches the EntityAttribute, and the result is SwisEntity.Create's
        /// return value.
        /// </summary>
        public static SysLogSeverities Create(SwisContext db, SysLogSeverities entityToCreate)
        {
            return SwisEntity.Create<SysLogSeverities>(db, "Orion.SysLogSeverities", entityToCreate);
        }

        public SysLogSeverities Create(SwisContext db)
        {
            return SwisEntity.Create<SysLogSeverities>(db, "Orion.SysLogSeverities", this);
        }

        public static SysLogSeverities Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<SysLogSeverities>(db, Uri);
        }

        /// <summary>
        /// Uses this.Uri for the lookup and leaves this object's fields unchanged.
        /// </summary>
        public SysLogSeverities Read(SwisContext db)
        {
            return SwisEntity.Read<SysLogSeverities>(db, this.Uri);
        }

        public static void Update(SwisContext db, SysLogSeverities entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, SysLogSeverities entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Sends the whole array in one SwisEntity.BulkDelete call.
        /// </summary>
        public static void BulkDelete(SwisContext db, SysLogSeverities[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
