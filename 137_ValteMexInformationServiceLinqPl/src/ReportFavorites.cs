/*
 * Maps the Orion.ReportFavorites entity, which pairs an AccountID string with a ReportID, to an
 * object whose setters call SetValue before storing each value. No property is flagged Key = true.
 * Two verbs, AddReportFavoriteMark and DeleteReportFavoriteMark, go through SwisEntity.Invoke.
 * Each has a generic form that returns the result as T and a void form that discards it. The CRUD
 * region wraps SwisEntity calls in the same way as the other entities.
 */
using ValteMex.InformationService.Linq.Plugins.OLM;
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.ReportFavorites")]
    public class ReportFavorites : Entity, ISwisEntity
    {
        private string _AccountID;
        private int? _ReportID;

        public ReportFavorites()
        {
            // Both keys name columns of dbo.ReportFavorites and match the property names used with
            // SetValue.
            propertyMapping = new Dictionary<string, string>
            {
                {"AccountID", "dbo.ReportFavorites.AccountID"},
                {"ReportID", "dbo.ReportFavorites.ReportID"}
            };
        }

        [PropertyAttribute("AccountID")]
        public string AccountID
        {
            get
            {
                return _AccountID;
            }
            set
            {
                // The field is written after SetValue, so a throw from SetValue leaves it
                // unchanged.
                SetValue("AccountID", value);
                _AccountID = value;
            }
        }

        [PropertyAttribute("ReportID")]
        public int? ReportID
        {
            get
            {
                return _ReportID;
            }
            set
            {
                SetValue("ReportID", value);
                _ReportID = value;
            }
        }

        #region Report Favorites operations

        /// <summary>
        /// Parameters go to the verb in the order given, with no check here on their count or
        /// types.
        /// </summary>
        public static T AddReportFavoriteMark<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.ReportFavorites", "AddReportFavoriteMark", parameters);
        }
        /// <summary>
        /// The void form calls Invoke&lt;object&gt; and ignores what it returns.
        /// </summary>
        public static void AddReportFavoriteMark(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.ReportFavorites", "AddReportFavoriteMark", parameters);
        }
        public static T DeleteReportFavoriteMark<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.ReportFavorites", "DeleteReportFavoriteMark", parameters);
        }
        /// <summary>
        /// DeleteReportFavoriteMark is an Invoke verb, distinct from the Delete wrappers below,
        /// which take an entity instead of a parameter list.
        /// </summary>
        public static void DeleteReportFavoriteMark(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.ReportFavorites", "DeleteReportFavoriteMark", parameters);
        }

        #endregion

        #region CRUD operations

        public new static ReportFavorites Create(SwisContext db, ReportFavorites entityToCreate)
        {
            return SwisEntity.Create<ReportFavorites>(db, "Orion.ReportFavorites", entityToCreate);
        }
        /// <summary>
        /// Creates a record from this object's current values under the Orion.ReportFavorites name.
        /// </summary>
        public new ReportFavorites Create(SwisContext db)
        {
            return SwisEntity.Create<ReportFavorites>(db, "Orion.ReportFavorites", this);
        }
        public new static ReportFavorites Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<ReportFavorites>(db, Uri);
        }
        public new ReportFavorites Read(SwisContext db)
        {
            // Returns the record read by this.Uri and leaves this instance as it is.
            return SwisEntity.Read<ReportFavorites>(db, Uri);
        }
        public new static void Update(SwisContext db, ReportFavorites entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /// <summary>
        /// propertySet, null by default, is passed through unchanged.
        /// </summary>
        public new void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db,this, propertySet);
        }
        public new static void Delete(SwisContext db, ReportFavorites entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        public new static void BulkDelete(SwisContext db, ReportFavorites[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        public new void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }

        #endregion
    }
}
