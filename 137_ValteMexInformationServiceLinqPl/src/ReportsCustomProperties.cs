/*
 * Models custom-property records that belong to reports. It adds a navigation property and a
 * collection of associated Report entities to the standard create, read, update and delete
 * wrappers. GetReport runs a LINQ query through the given SwisContext for reports whose
 * CustomProperties Uri equals this entity's Uri. It caches the result as a list of objects, which
 * the AssociatedReport getter later casts back to Report. A group of static verb methods forwards
 * caller-supplied parameters to named server-side operations through SwisEntity.Invoke, each in a
 * generic form that returns the result and a void form that discards it.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
using System.Linq;
using ValteMex.InformationService.Linq.Plugins.OLM.System;



namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.ReportsCustomProperties")]
    public class ReportsCustomProperties : CustomPropertiesEntity, ISwisEntity
    {
        public ReportsCustomProperties()
        {
            // The single mapping points at a column of the dbo ReportDefinitions table, not at a
            // table named after this entity.
            this.propertyMapping = new Dictionary<string, string>()
            {
                { "ReportID", "dbo.ReportDefinitions.ReportID" },
            };
        }
        
        /// <summary>
        /// Report is an auto-property, so unlike the mapped properties in the other entities,
        /// setting it does not call SetValue.
        /// </summary>
        [PropertyAttribute("Report", NavigationProperty = true)]
        public Report Report { get; set; }

        /// <summary>
        /// _Report holds the list stored by GetReport as objects. It stays null until GetReport has
        /// run on this instance.
        /// </summary>
        List<object> _Report;
        [PropertyAttribute("AssociatedReport", NavigationPropertyCollection = true)]
        public List<Report> AssociatedReport 
        {
            get
            {
                // CastCollection converts the cached objects to Report. A null result is returned
                // as null, and any other result is copied into a new List with ToList.
                var result = base.CastCollection<Report>(this._Report);
                return (result != null) ? result.ToList() : null;
            }
        }
        
        /// <summary>
        /// Fetches all reports linked to this custom-property record, stores them for
        /// AssociatedReport and returns the same list.
        /// </summary>
        public List<Report> GetReport(SwisContext ctx)
        {
			// Both checks throw ArgumentNullException before any query runs. An empty Uri is
			// rejected the same way as a null one, with "Uri" given as the parameter name.
			if (ctx == null)
			{
				throw new ArgumentNullException("ctx");
			}

			if (string.IsNullOrEmpty(this.Uri))
			{
				throw new ArgumentNullException("Uri");
			}

			// Matches on the Uri of each report's CustomProperties. ToList runs the query at this
			// point, and no match gives an empty list, not null.
			var result = ctx.Entity<Report>().Where(p => p.CustomProperties.Uri == this.Uri).ToList();
			// Replaces any earlier cached list. AssociatedReport reflects only the most recent
			// GetReport call.
			this._Report = base.CastCollection<object>(result);

			return result;	
        }
        
        public static T CreateCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            // The parameters are passed to the CreateCustomProperty verb in the order given, and
            // the result comes back as T.
            return SwisEntity.Invoke<T>(db, "Orion.ReportsCustomProperties", "CreateCustomProperty", parameters);
        }

        public static void CreateCustomProperty(SwisContext db, params object[] parameters)
        {
            // This void form calls Invoke with object and discards the result.
            SwisEntity.Invoke<object>(db, "Orion.ReportsCustomProperties", "CreateCustomProperty", parameters);
        }

        public static T CreateCustomPropertyWithValues<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.ReportsCustomProperties", "CreateCustomPropertyWithValues", parameters);
        }

        public static void CreateCustomPropertyWithValues(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.ReportsCustomProperties", "CreateCustomPropertyWithValues", parameters);
        }

        public static T DeleteCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.ReportsCustomProperties", "DeleteCustomProperty", parameters);
        }

        public static void DeleteCustomProperty(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.ReportsCustomProperties", "DeleteCustomProperty", parameters);
        }

        public static T ModifyCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.ReportsCustomProperties", "ModifyCustomProperty", parameters);
        }

        public static void ModifyCustomProperty(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.ReportsCustomProperties", "ModifyCustomProperty", parameters);
        }

        public static T ValidateCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.ReportsCustomProperties", "ValidateCustomProperty", parameters);
        }

        public static void ValidateCustomProperty(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.ReportsCustomProperties", "ValidateCustomProperty", parameters);
        }


        public static ReportsCustomProperties Create(SwisContext db, ReportsCustomProperties entityToCreate)
        {
        	// The entity name string has to match the EntityAttribute name on the class.
        	return SwisEntity.Create<ReportsCustomProperties>(db, "Orion.ReportsCustomProperties", entityToCreate);
        }

        public ReportsCustomProperties Create(SwisContext db)
        {
        	return SwisEntity.Create<ReportsCustomProperties>(db, "Orion.ReportsCustomProperties", this);
        }

        public static ReportsCustomProperties Read(SwisContext db, string Uri)
        {
		    return SwisEntity.Read<ReportsCustomProperties>(db, Uri);
        }
        
        public ReportsCustomProperties Read(SwisContext db)
        {
		    // Reads by this instance's Uri, so that Uri must already be set.
		    return SwisEntity.Read<ReportsCustomProperties>(db, this.Uri);
        }


        public static void Update(SwisContext db, ReportsCustomProperties entityToUpdate, string[] propertySet = null)
        {
        	// A null propertySet, the default, is forwarded unchanged to SwisEntity.Update.
        	SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
        	SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, ReportsCustomProperties entityToDelete)
        {
        	SwisEntity.Delete(db, entityToDelete);
        }

		public static void BulkDelete(SwisContext db, ReportsCustomProperties[] entitiesToDelete)
		{
			// The whole array is handed to SwisEntity.BulkDelete in one call.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

        public void Delete(SwisContext db)
        {
        	SwisEntity.Delete(db, this);
        }
    }
}
