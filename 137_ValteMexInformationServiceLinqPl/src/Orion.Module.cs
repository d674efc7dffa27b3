/*
 * Maps the "Orion.Module" entity, holding an IsActive flag plus Name and Version strings. Both the
 * class and its IsActive property carry Obsolete attributes, so any code that uses them gets
 * compiler warnings with the attached messages. The constructor maps each property to an
 * "Orion.Module" qualified name. Setters call SetValue before storing the field, and the CRUD
 * methods forward to base helpers.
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
	/// Mapping of the "Orion.Module" entity.
	/// </summary>
	[Entity("Orion.Module")]
	[Obsolete("Deprecated. Use Orion.InstalledModule or Orion.Licensing.Features instead.")]
	public class Module : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		private Nullable<bool> _IsActive;
		private String _Name;
		private String _Version;
	
		public Module()
		{
			// This mapping points at "Orion.Module" names, not "dbo." columns.
			propertyMapping = new global::System.Collections.Generic.Dictionary<global::System.String, global::System.String>
			{
				{"IsActive", "Orion.Module.IsActive"},
				{"Name", "Orion.Module.Name"},
				{"Version", "Orion.Module.Version"}
			};
		}
			/// <summary>
			/// Gets or sets "IsActive" property.
			/// </summary>
			[Property("IsActive")]
			[Obsolete("Deprecated. IsActive value is not maintained any more. Use feature presence check in Orion.Licensing.Features instead.")]
			public Nullable<bool> IsActive
			{
				// Use of IsActive triggers its own Obsolete warning on top of the class-level one.
				get { return _IsActive; }
				set 
				{ 
					// SetValue receives the value before the backing field is updated.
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

		public static Module Create(SwisContext db, Module entityToCreate)
		{
			// The entity name string passed here must match the Entity attribute for the call to
			// address this type.
			return Create(db, "Orion.Module", entityToCreate);
		}

		public Module Create(SwisContext db)
		{
			return Create<Module>(db, "Orion.Module", this);
		}

		public static Module Read(SwisContext db, String Uri)
		{
			return Read<Module>(db, Uri);
		}

		public Module Read(SwisContext db)
		{
			// Reads by this.Uri, so the instance needs a Uri before this call.
			return Read<Module>(db, this.Uri);
		}

		public static void Update(SwisContext db, Module entityToUpdate, String[] propertySet=null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, String[] propertySet=null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, Module entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		public static void BulkDelete(SwisContext db, Module[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}
