/*
 * Maps the "Orion.ModuleGlobal" entity, which adds a nullable EngineID to the same IsActive, Name
 * and Version properties as Module. The class and IsActive carry Obsolete attributes, so using
 * either produces compiler warnings. The constructor maps each property name to an
 * "Orion.ModuleGlobal" qualified name. Every setter calls SetValue with its name and value before
 * assigning the backing field. The static and instance Create, Read, Update and Delete methods
 * forward to base helpers.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	using global::System;
	using global::System.Linq;
	using global::System.Collections.Generic;
	using global::System.ComponentModel;
	using global::System.Diagnostics;

	using global::System.Runtime.Serialization;

	using ValteMex.InformationService.Linq;

	/// <summary>
	/// Mapping of the "Orion.ModuleGlobal" entity.
	/// </summary>
	[Entity("Orion.ModuleGlobal")]
	[Obsolete("Deprecated. Do not use in new development because of poor performance. Use Orion.InstalledModule or Orion.Licensing.Features on particular engine instead.")]
	public class ModuleGlobal : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		/// <summary>
		/// EngineID is the one field this class has that Module lacks.
		/// </summary>
		private Nullable<int> _EngineID;
		private Nullable<bool> _IsActive;
		private String _Name;
		private String _Version;
	
		public ModuleGlobal()
		{
			// This is a four-entry map, one entry per declared property, all under
			// "Orion.ModuleGlobal".
			propertyMapping = new global::System.Collections.Generic.Dictionary<global::System.String, global::System.String>
			{
				{"EngineID", "Orion.ModuleGlobal.EngineID"},
				{"IsActive", "Orion.ModuleGlobal.IsActive"},
				{"Name", "Orion.ModuleGlobal.Name"},
				{"Version", "Orion.ModuleGlobal.Version"}
			};
		}
			/// <summary>
			/// Gets or sets "EngineID" property.
			/// </summary>
			[Property("EngineID")]
			public Nullable<int> EngineID
			{
				get { return _EngineID; }
				set 
				{ 
					// SetValue is called first, and the field is written afterwards.
					SetValue("EngineID", value);
					_EngineID = value;
				}
			}

			/// <summary>
			/// Gets or sets "IsActive" property.
			/// </summary>
			[Property("IsActive")]
			[Obsolete("Deprecated. IsActive value is not maintained any more. Use feature presence check in Orion.Licensing.Features on particular engine instead.")]
			public Nullable<bool> IsActive
			{
				// Reading or writing IsActive raises the property-level Obsolete warning in
				// addition to the class-level one.
				get { return _IsActive; }
				set 
				{ 
					SetValue("IsActive", value);
					_IsActive = value;
				}
			}

			/// <summary>
			/// Gets or sets "Name" property.
			/// </summary>
			[Property("Name")]
			public String Name
			{
				get { return _Name; }
				set 
				{ 
					SetValue("Name", value);
					_Name = value;
				}
			}

			/// <summary>
			/// Gets or sets "Version" property.
			/// </summary>
			[Property("Version")]
			public String Version
			{
				get { return _Version; }
				set 
				{ 
					SetValue("Version", value);
					_Version = value;
				}
			}

		public static ModuleGlobal Create(SwisContext db, ModuleGlobal entityToCreate)
		{
			// Passes the entity name explicitly so the base Create knows the target entity.
			return Create(db, "Orion.ModuleGlobal", entityToCreate);
		}

		public ModuleGlobal Create(SwisContext db)
		{
			return Create<ModuleGlobal>(db, "Orion.ModuleGlobal", this);
		}

		public static ModuleGlobal Read(SwisContext db, String Uri)
		{
			return Read<ModuleGlobal>(db, Uri);
		}

		public ModuleGlobal Read(SwisContext db)
		{
			return Read<ModuleGlobal>(db, this.Uri);
		}

		public static void Update(SwisContext db, ModuleGlobal entityToUpdate, String[] propertySet=null)
		{
			// propertySet defaults to null and is forwarded as given.
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, String[] propertySet=null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, ModuleGlobal entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		public static void BulkDelete(SwisContext db, ModuleGlobal[] entitiesToDelete)
		{
			// The array is forwarded whole to SwisEntity.BulkDelete.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}
