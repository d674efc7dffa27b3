/*
 * Models a resource record with an id, name, file, title, subtitle, view id and two short layout
 * values, mapped to columns of the dbo Resources table. Each setter forwards the value through
 * SetValue and then caches it in a private field, and each getter returns only that field.
 * ResourceID is the single key. Four static verb pairs call named server-side operations through
 * SwisEntity.Invoke, each pair with a generic form that returns the result as T and a void form
 * that discards it. The remaining members are the standard create, read, update and delete
 * wrappers over SwisEntity.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
using ValteMex.InformationService.Linq.Plugins.OLM.System;



namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.Resources")]
    public class Resources : Entity, ISwisEntity
    {
        public Resources()
        {
            // Eight entries, one per property declared below. Each key must match its property's
            // PropertyAttribute name and SetValue argument, and each value is a dbo table and
            // column path.
            this.propertyMapping = new Dictionary<string, string>()
            {
                { "Position", "dbo.Resources.Position" },
                { "ResourceFile", "dbo.Resources.ResourceFile" },
                { "ResourceID", "dbo.Resources.ResourceID" },
                { "ResourceName", "dbo.Resources.ResourceName" },
                { "ResourceSubTitle", "dbo.Resources.ResourceSubTitle" },
                { "ResourceTitle", "dbo.Resources.ResourceTitle" },
                { "ViewColumn", "dbo.Resources.ViewColumn" },
                { "ViewID", "dbo.Resources.ViewID" },
            };
        }

        /// <summary>
        /// Position is a nullable short, so values outside the Int16 range of -32768 to 32767
        /// cannot be stored. Null means it has not been set.
        /// </summary>
        short? _Position;
        [PropertyAttribute("Position")]
        public short? Position
        {
            get
            {
                return _Position;
            }
            set 
            {
                // SetValue is called before the field assignment, giving the base class the value
                // before the getter can return it. This order repeats in every setter here.
                this.SetValue("Position", value);
                _Position = value;
            }
        }
        
        string _ResourceFile;
        [PropertyAttribute("ResourceFile")]
        public string ResourceFile
        {
            get
            {
                return _ResourceFile;
            }
            set 
            {
                this.SetValue("ResourceFile", value);
                _ResourceFile = value;
            }
        }
        
        int? _ResourceID;
        /// <summary>
        /// ResourceID is the only property marked Key = true in this class. ResourceProperties uses
        /// the same property name as one of its two keys.
        /// </summary>
        [PropertyAttribute("ResourceID", Key = true)]
        public int? ResourceID
        {
            get
            {
                return _ResourceID;
            }
            set 
            {
                this.SetValue("ResourceID", value);
                _ResourceID = value;
            }
        }
        
        string _ResourceName;
        [PropertyAttribute("ResourceName")]
        public string ResourceName
        {
            get
            {
                return _ResourceName;
            }
            set 
            {
                this.SetValue("ResourceName", value);
                _ResourceName = value;
            }
        }
        
        string _ResourceSubTitle;
        [PropertyAttribute("ResourceSubTitle")]
        public string ResourceSubTitle
        {
            get
            {
                return _ResourceSubTitle;
            }
            set 
            {
                this.SetValue("ResourceSubTitle", value);
                _ResourceSubTitle = value;
            }
        }
        
        string _ResourceTitle;
        [PropertyAttribute("ResourceTitle")]
        public string ResourceTitle
        {
            get
            {
                return _ResourceTitle;
            }
            set 
            {
                this.SetValue("ResourceTitle", value);
                _ResourceTitle = value;
            }
        }
        
        /// <summary>
        /// ViewColumn is also a nullable short, with the same Int16 range as Position.
        /// </summary>
        short? _ViewColumn;
        [PropertyAttribute("ViewColumn")]
        public short? ViewColumn
        {
            get
            {
                return _ViewColumn;
            }
            set 
            {
                this.SetValue("ViewColumn", value);
                _ViewColumn = value;
            }
        }
        
        int? _ViewID;
        /// <summary>
        /// ViewID is a nullable int, so null stands for unset.
        /// </summary>
        [PropertyAttribute("ViewID")]
        public int? ViewID
        {
            get
            {
                return _ViewID;
            }
            set 
            {
                this.SetValue("ViewID", value);
                _ViewID = value;
            }
        }
        
        public static T CheckResourceMigration<T>(SwisContext db, params object[] parameters)
        {
            // The parameters reach the CheckResourceMigration verb in the order given, and Invoke
            // converts the result to T.
            return SwisEntity.Invoke<T>(db, "Orion.Resources", "CheckResourceMigration", parameters);
        }

        public static void CheckResourceMigration(SwisContext db, params object[] parameters)
        {
            // Calls Invoke with object and ignores the result, so only the effect of the call
            // remains.
            SwisEntity.Invoke<object>(db, "Orion.Resources", "CheckResourceMigration", parameters);
        }

        public static T GetModernResourceName<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Resources", "GetModernResourceName", parameters);
        }

        public static void GetModernResourceName(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Resources", "GetModernResourceName", parameters);
        }

        public static T MigrateClassicToModernResources<T>(SwisContext db, params object[] parameters)
        {
            // Each remaining verb follows the same pattern of entity name, verb name and
            // parameters. The two migrate verbs differ only in the verb name string.
            return SwisEntity.Invoke<T>(db, "Orion.Resources", "MigrateClassicToModernResources", parameters);
        }

        public static void MigrateClassicToModernResources(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Resources", "MigrateClassicToModernResources", parameters);
        }

        public static T MigrateModernToClassicResources<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Resources", "MigrateModernToClassicResources", parameters);
        }

        public static void MigrateModernToClassicResources(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Resources", "MigrateModernToClassicResources", parameters);
        }


        public static Resources Create(SwisContext db, Resources entityToCreate)
        {
        	// The entity name string must equal the EntityAttribute name. The instance overload
        	// below passes this in place of an argument.
        	return SwisEntity.Create<Resources>(db, "Orion.Resources", entityToCreate);
        }

        public Resources Create(SwisContext db)
        {
        	return SwisEntity.Create<Resources>(db, "Orion.Resources", this);
        }

        public static Resources Read(SwisContext db, string Uri)
        {
		    return SwisEntity.Read<Resources>(db, Uri);
        }
        
        public Resources Read(SwisContext db)
        {
		    // Reads by the Uri already held by this instance.
		    return SwisEntity.Read<Resources>(db, this.Uri);
        }


        public static void Update(SwisContext db, Resources entityToUpdate, string[] propertySet = null)
        {
        	// A null propertySet, the default, is forwarded unchanged to SwisEntity.Update.
        	SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
        	SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, Resources entityToDelete)
        {
        	SwisEntity.Delete(db, entityToDelete);
        }

		public static void BulkDelete(SwisContext db, Resources[] entitiesToDelete)
		{
			// All entities in the array are passed in one BulkDelete call.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

        public void Delete(SwisContext db)
        {
        	// Deletes this instance by passing this to SwisEntity.Delete.
        	SwisEntity.Delete(db, this);
        }
    }
}
