/*
 * Maps the "System.StatisticsEntity" entity type onto a subclass of ExtensionEntity with two
 * nullable DateTime values and a nullable weight; ObservationTimestamp is marked as the key. Each
 * setter calls SetValue with the property name and then stores the value. Create and Read wrap the
 * generic base methods with this class as the type argument. The instance Update and Delete pass
 * this to the static overloads of the class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.System
{
    [EntityAttribute("System.StatisticsEntity")]
    public class StatisticsEntity : ExtensionEntity, ISwisEntity
    {
		private DateTime? _ObservationFrequency;
		private DateTime? _ObservationTimestamp;
		/// <summary>
		/// Any double is accepted, including NaN, infinities and null; nothing here limits the
		/// range.
		/// </summary>
		private double? _Weight;

        public StatisticsEntity()
        {
            // Base constructors run before this body, so this empty map replaces whatever the
            // ExtensionEntity constructor left in propertyMapping.
            propertyMapping = new Dictionary<String, String>();
        }

        #region Properties
        [PropertyAttribute("ObservationFrequency")]
        public DateTime? ObservationFrequency {
            get { return _ObservationFrequency; }
            // SetValue comes first, so if it throws, the previous value is kept.
            set { SetValue("ObservationFrequency", value); _ObservationFrequency = value; }
        }

        /// <summary>
        /// ObservationTimestamp is the only property in this class with Key = true.
        /// </summary>
        [PropertyAttribute("ObservationTimestamp", Key = true)]
        public DateTime? ObservationTimestamp {
            get { return _ObservationTimestamp; }
            set { SetValue("ObservationTimestamp", value); _ObservationTimestamp = value; }
        }

        [PropertyAttribute("Weight")]
        public Double? Weight {
            get { return _Weight; }
            set { SetValue("Weight", value); _Weight = value; }
        }
        #endregion

        #region Static CRUD operations
        public static StatisticsEntity Create(SwisContext db, StatisticsEntity entityToCreate)
        {
            // Passes the literal System.StatisticsEntity, which matches the EntityAttribute.
            return Create<StatisticsEntity>(db, "System.StatisticsEntity", entityToCreate);
        }
        #endregion

        #region Non-Static CRUD operations
        public StatisticsEntity Create(SwisContext db)
        {
            // Sends this under the same type name as the static Create.
            return Create<StatisticsEntity>(db, "System.StatisticsEntity", this);
        }
        #endregion

        #region Static CRUD operations
        public static StatisticsEntity Read(SwisContext db, string Uri)
        {
            return Read<StatisticsEntity>(db, Uri);
        }
        #endregion

        #region Non-Static CRUD operations
        public StatisticsEntity Read(SwisContext db)
        {
            // The key property is not used here; the lookup is by the inherited Uri.
            return Read<StatisticsEntity>(db, Uri);
        }
        #endregion

        #region Static CRUD operations
        public static void Update(SwisContext db, StatisticsEntity entityToUpdate, string[] propertySet = null)
        {
            Update(db, entityToUpdate, propertySet);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Resolves to the static Update of this class, with this and the same propertySet.
            Update(db, this, propertySet);
        }
        #endregion

        #region Static CRUD operations
        public static void Delete(SwisContext db, StatisticsEntity entityToDelete)
        {
            Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, StatisticsEntity[] entitiesToDelete)
        {
            BulkDelete(db, entitiesToDelete);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Delete(SwisContext db)
        {
            Delete(db, this);
        }
        #endregion
    }
}
