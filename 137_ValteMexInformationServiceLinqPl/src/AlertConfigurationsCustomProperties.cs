/*
 * Represents the custom-properties record of an alert configuration as an
 * Orion.AlertConfigurationsCustomProperties entity built on CustomPropertiesEntity. The
 * constructor maps only AlertID to a column. The Alert navigation links back to
 * AlertConfigurations, and GetAlert queries that link and caches the result for AssociatedAlert.
 * The remaining static methods forward custom-property verbs and persistence calls to SwisEntity
 * under this entity name.
 */
using System;
using ValteMex.InformationService.Linq;
using System.Linq;
using System.Linq.Expressions;
using System.IO;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.AlertConfigurationsCustomProperties")]
    public class AlertConfigurationsCustomProperties : ValteMex.InformationService.Linq.Plugins.OLM.System.CustomPropertiesEntity, ISwisEntity
    {
        /// <summary>
        /// Assigns a one-entry map that replaces any map set by the base constructor; unlike
        /// AlertConfigurations, the column is qualified with
        /// dbo.AlertConfigurationsCustomProperties rather than a View-suffixed name.
        /// </summary>
        public AlertConfigurationsCustomProperties(): base()
        {
            this.propertyMapping = new Dictionary<string, string>()
            {
                { "AlertID", "dbo.AlertConfigurationsCustomProperties.AlertID" }
            };
        }

        /// <summary>
        /// This is the navigation that AlertConfigurations.GetCustomProperties filters on, so that
        /// query and GetAlert below run in opposite directions over the same link.
        /// </summary>
        [PropertyAttribute("Alert", NavigationProperty=true)]
        public AlertConfigurations Alert { get; set; }

        /// <summary>
        /// Null until GetAlert stores a result; AssociatedAlert copies it through ToList on each
        /// read and returns null whenever CastCollection yields null.
        /// </summary>
        private List<object> _Alert;
        [PropertyAttribute("AssociatedAlert", NavigationPropertyCollection=true)]
        public List<AlertConfigurations> AssociatedAlert
        {
            get
            {
                var temp = base.CastCollection<AlertConfigurations>(_Alert);
                if (temp != null)
                {
                    return temp.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Throws for a null ctx or a null or empty Uri, then loads every AlertConfigurations whose
        /// CustomProperties navigation has this Uri; each call overwrites _Alert with the new
        /// result.
        /// </summary>
        public List<AlertConfigurations> GetAlert(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // ToList runs the query immediately, so the cache holds a snapshot taken at this call.
            var temp = ctx.Entity<AlertConfigurations>().Where(p => p.CustomProperties.Uri == this.Uri).ToList();
            _Alert = base.CastCollection<object>(temp);
            return temp;
        }

        /// <summary>
        /// Each of the five verbs has a typed overload that returns Invoke's result as T and a void
        /// overload that uses Invoke&lt;object&gt;; all of them send their arguments positionally
        /// under Orion.AlertConfigurationsCustomProperties.
        /// </summary>
        public static T CreateCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.AlertConfigurationsCustomProperties", "CreateCustomProperty", parameters);
        }

        public static void CreateCustomProperty(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.AlertConfigurationsCustomProperties", "CreateCustomProperty", parameters);
        }

        /// <summary>
        /// Sends its own verb string, distinct from CreateCustomProperty, so the two calls reach
        /// different verbs.
        /// </summary>
        public static T CreateCustomPropertyWithValues<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.AlertConfigurationsCustomProperties", "CreateCustomPropertyWithValues", parameters);
        }

        public static void CreateCustomPropertyWithValues(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.AlertConfigurationsCustomProperties", "CreateCustomPropertyWithValues", parameters);
        }

        public static T DeleteCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.AlertConfigurationsCustomProperties", "DeleteCustomProperty", parameters);
        }

        public static void DeleteCustomProperty(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.AlertConfigurationsCustomProperties", "DeleteCustomProperty", parameters);
        }

        public static T ModifyCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.AlertConfigurationsCustomProperties", "ModifyCustomProperty", parameters);
        }

        public static void ModifyCustomProperty(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.AlertConfigurationsCustomProperties", "ModifyCustomProperty", parameters);
        }

        public static T ValidateCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.AlertConfigurationsCustomProperties", "ValidateCustomProperty", parameters);
        }

        public static void ValidateCustomProperty(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.AlertConfigurationsCustomProperties", "ValidateCustomProperty", parameters);
        }

        /// <summary>
        /// The static form sends the given entity and the instance form sends this.
        /// </summary>
        public static AlertConfigurationsCustomProperties Create(SwisContext db, AlertConfigurationsCustomProperties entityToCreate)
        {
            return SwisEntity.Create<AlertConfigurationsCustomProperties>(db, "Orion.AlertConfigurationsCustomProperties", entityToCreate);
        }

        public AlertConfigurationsCustomProperties Create(SwisContext db)
        {
            return SwisEntity.Create<AlertConfigurationsCustomProperties>(db, "Orion.AlertConfigurationsCustomProperties", this);
        }

        public static AlertConfigurationsCustomProperties Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<AlertConfigurationsCustomProperties>(db, Uri);
        }

        /// <summary>
        /// Uses this.Uri and returns a new result rather than filling this instance.
        /// </summary>
        public AlertConfigurationsCustomProperties Read(SwisContext db)
        {
            return SwisEntity.Read<AlertConfigurationsCustomProperties>(db, this.Uri);
        }

        /// <summary>
        /// A null propertySet is forwarded unchanged to SwisEntity.Update.
        /// </summary>
        public static void Update(SwisContext db, AlertConfigurationsCustomProperties entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, AlertConfigurationsCustomProperties entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete); 
        }

        /// <summary>
        /// Forwards the whole array in one call.
        /// </summary>
        public static void BulkDelete(SwisContext db, AlertConfigurationsCustomProperties[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete); 
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this); 
        }
    }
}
