/*
 * Wraps one install-package record as a typed entity with eight string properties, each setter
 * reporting the change through SetValue before storing it in its private field. The constructor
 * maps each property, plus DisplayName, to a qualified column name, and PackageId is the only key.
 * The CRUD methods forward to the inherited Create and Read helpers or to SwisEntity: static
 * overloads take the entity or Uri explicitly, and instance overloads use this object or its Uri.
 * It has no navigation properties or cached associations.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement
{
	/// <summary>
	/// Auto generated wrapper for Orion.AgentManagement.InstallPackage SWIS Entity, please do not modify by hand
	/// </summary>
	[EntityAttribute("Orion.AgentManagement.InstallPackage")]
	public class InstallPackage : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		// Properties
		[PropertyAttribute("Name")]
		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				// Because SetValue is called first, a throw leaves _Name unchanged, so the field
				// only takes values that were passed to SetValue.
				this.SetValue("Name", value);
				_Name = value; 
			}
		}
		private string _Name;

		[PropertyAttribute("OsArchitecture")]
		public string OsArchitecture
		{
			get
			{
				return _OsArchitecture;
			}
			set
			{
				this.SetValue("OsArchitecture", value);
				_OsArchitecture = value; 
			}
		}
		private string _OsArchitecture;

		[PropertyAttribute("OsDistro")]
		public string OsDistro
		{
			get
			{
				return _OsDistro;
			}
			set
			{
				this.SetValue("OsDistro", value);
				_OsDistro = value; 
			}
		}
		private string _OsDistro;

		[PropertyAttribute("OsType")]
		public string OsType
		{
			get
			{
				return _OsType;
			}
			set
			{
				this.SetValue("OsType", value);
				_OsType = value; 
			}
		}
		private string _OsType;

		[PropertyAttribute("OsVersion")]
		public string OsVersion
		{
			get
			{
				return _OsVersion;
			}
			set
			{
				this.SetValue("OsVersion", value);
				_OsVersion = value; 
			}
		}
		private string _OsVersion;

		[PropertyAttribute("PackageId", Key = true)]
		public string PackageId
		{
			get
			{
				return _PackageId;
			}
			set
			{
				this.SetValue("PackageId", value);
				_PackageId = value; 
			}
		}
		private string _PackageId;

		[PropertyAttribute("PackageManagementTool")]
		public string PackageManagementTool
		{
			get
			{
				return _PackageManagementTool;
			}
			set
			{
				this.SetValue("PackageManagementTool", value);
				_PackageManagementTool = value; 
			}
		}
		private string _PackageManagementTool;

		[PropertyAttribute("PackageType")]
		public string PackageType
		{
			get
			{
				return _PackageType;
			}
			set
			{
				this.SetValue("PackageType", value);
				_PackageType = value; 
			}
		}
		private string _PackageType;
		// Constructors
		public InstallPackage()
		{
			// DisplayName and Name share the Name column, so both resolve to the same stored
			// value.
			propertyMapping = new Dictionary<string, string>{
				{"DisplayName", "dbo.AgentManagement_InstallPackages.Name"},
				{"Name", "dbo.AgentManagement_InstallPackages.Name"},
				{"OsArchitecture", "dbo.AgentManagement_InstallPackages.OsArchitecture"},
				{"OsDistro", "dbo.AgentManagement_InstallPackages.OsDistro"},
				{"OsType", "dbo.AgentManagement_InstallPackages.OsType"},
				{"OsVersion", "dbo.AgentManagement_InstallPackages.OsVersion"},
				{"PackageId", "dbo.AgentManagement_InstallPackages.PackageId"},
				{"PackageManagementTool", "dbo.AgentManagement_InstallPackages.PackageManagementTool"},
				{"PackageType", "dbo.AgentManagement_InstallPackages.PackageType"}
				};
		}

		// CRUD
		public static InstallPackage Create(SwisContext db, InstallPackage entityToCreate)
		{
			// The entity name is passed as a literal that repeats the EntityAttribute text, and
			// renaming one without the other would make them disagree.
			return Create<InstallPackage>(db, "Orion.AgentManagement.InstallPackage", entityToCreate);
		}
		public InstallPackage Create(SwisContext db)
		{
			return Create<InstallPackage>(db, "Orion.AgentManagement.InstallPackage", this);
		}

		public static InstallPackage Read(SwisContext db, string Uri)
		{
			return Read<InstallPackage>(db, Uri);
		}
		public InstallPackage Read(SwisContext db)
		{
			// The instance overload reads by whatever Uri this object currently holds.
			return Read<InstallPackage>(db, this.Uri);
		}

		public static void Update(SwisContext db, InstallPackage entityToUpdate, string[] propertySet = null)
		{
			// propertySet defaults to null and is passed through unchanged, because this wrapper
			// does no filtering of its own.
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, InstallPackage entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}
		public static void BulkDelete(SwisContext db, InstallPackage[] entitiesToDelete)
		{
			// The whole array is forwarded in a single call rather than by looping over Delete.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}

	} // InstallPackage
} // ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement
