/*
 * Describes a System.LoadedAssembly record with a string name, path and version, and Name is the
 * property flagged as key. Each setter hands the new value to SetValue before storing it. The CRUD
 * helpers forward to SwisEntity and name System.LoadedAssembly on creation.
 */
namespace ValteMex.InformationService.Linq.Plugins.Core.System
{    
	[EntityAttribute("System.LoadedAssembly")]
    public class LoadedAssembly : Entity, ISwisEntity
    {
		private string _Name;
		private string _Path;
		/// <summary>
		/// Version is kept as a string, so no parsing or comparison of version parts takes place
		/// here.
		/// </summary>
		private string _Version;

		public LoadedAssembly()
		{
            // Maps Name, Path and Version to names prefixed with System.LoadedAssembly, for
            // example Path to System.LoadedAssembly.Path. This replaces the empty dictionary that
            // the Entity constructor stored.
            propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
				{"Name", "System.LoadedAssembly.Name"},
				{"Path", "System.LoadedAssembly.Path"},
				{"Version", "System.LoadedAssembly.Version"},
            };
		}

        /// <summary>
        ///  Gets or sets the The assembly description name.
        ///  <para />
        ///  Contains name of loaded assembly
		/// </summary>
		[PropertyAttribute("Name", Key=true)]
		public string Name 
		{ 
			get
			{
				return _Name;
			}
			set 
			{ 
                // SetValue is called before the field is written, so it sees the value being
                // assigned while the getter still returns the previous one.
                SetValue("Name", value);
				_Name = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the The path to assembly.
        ///  <para />
        ///  Location of assembly dll file
		/// </summary>
		[PropertyAttribute("Path")]
		public string Path 
		{ 
			get
			{
				return _Path;
			}
			set 
			{ 
                SetValue("Path", value);
				_Path = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the The assembly version.
        ///  <para />
        ///  Assembly's version
		/// </summary>
		[PropertyAttribute("Version")]
		public string Version 
		{ 
			get
			{
				return _Version;
			}
			set 
			{ 
                SetValue("Version", value);
				_Version = value; 
			} 
		}

        #region Static CRUD methods

        public static LoadedAssembly Create(SwisContext db, LoadedAssembly entityToCreate)
        {
			return SwisEntity.Create<LoadedAssembly>(db, "System.LoadedAssembly", entityToCreate);
        }

        public LoadedAssembly Create(SwisContext db)
        {
			return SwisEntity.Create<LoadedAssembly>(db, "System.LoadedAssembly", this);
        }

        public static LoadedAssembly Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<LoadedAssembly>(db, Uri);
        }

        public LoadedAssembly Read(SwisContext db)
        {
            // Reads by the inherited Uri, not by the Name key.
            return SwisEntity.Read<LoadedAssembly>(db, Uri);
        }

        public static void Update(SwisContext db, LoadedAssembly entityToUpdate, string[] propertySet = null)
        {
			SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
			SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, LoadedAssembly entityToDelete)
        {
           SwisEntity.Delete(db, entityToDelete);
        }


		/// <summary>
		/// Passes the whole array in one SwisEntity.BulkDelete call; deletes of a single object go
		/// through the Delete overloads.
		/// </summary>
		public static void BulkDelete(SwisContext db, LoadedAssembly[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
		
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }

        #endregion        
    }

}
