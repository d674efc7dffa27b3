/*
 * Models the System.ComputerSystem entity as a typed object whose four string properties each keep
 * a backing field and pass every assignment to SetValue. The CRUD helpers forward to SwisEntity,
 * and the create calls name System.ComputerSystem. Unlike most sibling types it derives from
 * ManagedEntity rather than Entity, and its constructor installs an empty propertyMapping.
 */
namespace ValteMex.InformationService.Linq.Plugins.Core.System
{    
	[EntityAttribute("System.ComputerSystem")]
    public class ComputerSystem : ManagedEntity, ISwisEntity
    {
		private string _FQDN;
		private string _IPAddress;
		private string _Name;
		private string _NameFormat;

		public ComputerSystem()
		{
            // Base constructors run first, so this assignment replaces any mapping a base class
            // stored, and the empty dictionary holds no entries for this type's own properties.
            // The global:: prefix is needed because, inside this namespace, a bare System would
            // resolve to the enclosing Core.System namespace instead of the framework.
            propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
            };
		}

        /// <summary>
        ///  Gets or sets the FQDN.
		/// </summary>
		[PropertyAttribute("FQDN")]
		public string FQDN 
		{ 
			get
			{
				return _FQDN;
			}
			set 
			{ 
                // SetValue is called before the field is written, so while it runs the getter
                // still returns the previous value.
                SetValue("FQDN", value);
				_FQDN = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the IP address.
		/// </summary>
		[PropertyAttribute("IPAddress")]
		public string IPAddress 
		{ 
			get
			{
				return _IPAddress;
			}
			set 
			{ 
                SetValue("IPAddress", value);
				_IPAddress = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Host name.
		/// </summary>
		[PropertyAttribute("Name", Key=true)]
		public string Name 
		{ 
			// Name is the property flagged Key=true in its attribute; FQDN, IPAddress and
			// NameFormat are plain values.
			get
			{
				return _Name;
			}
			set 
			{ 
                SetValue("Name", value);
				_Name = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Name format.
		/// </summary>
		[PropertyAttribute("NameFormat")]
		public string NameFormat 
		{ 
			get
			{
				return _NameFormat;
			}
			set 
			{ 
                SetValue("NameFormat", value);
				_NameFormat = value; 
			} 
		}

        #region Static CRUD methods

        public static ComputerSystem Create(SwisContext db, ComputerSystem entityToCreate)
        {
			return SwisEntity.Create<ComputerSystem>(db, "System.ComputerSystem", entityToCreate);
        }

        public ComputerSystem Create(SwisContext db)
        {
			return SwisEntity.Create<ComputerSystem>(db, "System.ComputerSystem", this);
        }

        public static ComputerSystem Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<ComputerSystem>(db, Uri);
        }

        /// <summary>
        /// Reads by this instance's Uri rather than by the Name key, while the static overload
        /// takes the URI as an argument.
        /// </summary>
        public ComputerSystem Read(SwisContext db)
        {
            return SwisEntity.Read<ComputerSystem>(db, Uri);
        }

        public static void Update(SwisContext db, ComputerSystem entityToUpdate, string[] propertySet = null)
        {
			SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
			SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, ComputerSystem entityToDelete)
        {
           SwisEntity.Delete(db, entityToDelete);
        }


		public static void BulkDelete(SwisContext db, ComputerSystem[] entitiesToDelete)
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
