/*
 * Represents one row that links an alert configuration to a frequency as a typed object, and
 * forwards create, read, update and delete to SwisEntity under the entity name
 * Orion.AlertSchedules. Both properties are marked as keys, so a row is identified by the pair of
 * IDs rather than by either one alone. Each setter hands the new value to the base class through
 * SetValue and then stores it in a private backing field, which the getter returns unchanged.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins.OLM;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.AlertSchedules")]
    public class AlertSchedules : Entity, ISwisEntity
    {

        public AlertSchedules()
        {
			// Keys are spelled the same as the names given to SetValue and PropertyAttribute; each
			// value is the dbo.AlertSchedules column of the same name.
			propertyMapping = new Dictionary<string, string>
			{
			    {"AlertConfigurationID",  "dbo.AlertSchedules.AlertConfigurationID" },
			    {"FrequencyID",  "dbo.AlertSchedules.FrequencyID" }
			};
        }

        private int? _AlertConfigurationID;
        [PropertyAttribute("AlertConfigurationID", Key = true)]
        public int? AlertConfigurationID
        {
            get
            {
                return _AlertConfigurationID;
            }
            set
            {
                // SetValue runs first, so if it throws, the backing field keeps its old value.
                base.SetValue("AlertConfigurationID", value);
                _AlertConfigurationID = value;
            }
        }
        private int? _FrequencyID;
        [PropertyAttribute("FrequencyID", Key = true)]
        public int? FrequencyID
        {
            get
            {
                return _FrequencyID;
            }
            set
            {
                base.SetValue("FrequencyID", value);
                _FrequencyID = value;
            }
        }
        static public AlertSchedules Create(SwisContext db, AlertSchedules entityToCreate)
        {
            return SwisEntity.Create<AlertSchedules>(db, "Orion.AlertSchedules", entityToCreate);
        }

        /// <summary>
        /// Returns the result of SwisEntity.Create rather than this instance itself.
        /// </summary>
        public AlertSchedules Create(SwisContext db)
        {
            return SwisEntity.Create<AlertSchedules>(db, "Orion.AlertSchedules", this);
        }
        static public AlertSchedules Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<AlertSchedules>(db, Uri);
        }

        public AlertSchedules Read(SwisContext db)
        {
            // Uses this instance's inherited Uri, so the instance must already carry the URI of
            // the row to read.
            return SwisEntity.Read<AlertSchedules>(db, Uri);
        }
        static public void Update(SwisContext db, AlertSchedules entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        static public void Delete(SwisContext db, AlertSchedules entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        static public void BulkDelete(SwisContext db, AlertSchedules[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);

        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
