/*
 * Represents a service entry of the Orion.Services entity with four string or numeric properties,
 * each setter calling SetValue before storing, and forwards create, read, update and delete to the
 * base Entity class.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	[EntityAttribute("Orion.Services")]
	public class Services : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		public Services()
		{
			// Unlike the dbo-prefixed maps of the neighbouring entities, every target here is an
			// Orion.Services path, one per property.
			this.propertyMapping = new Dictionary<string, string>
			{
				{"DisplayName", "Orion.Services.DisplayName" },
				{"Memory", "Orion.Services.Memory" },
				{"ServiceName", "Orion.Services.ServiceName" },
				{"Status", "Orion.Services.Status" }
			};
		}

		#region Private fields

		private String _DisplayName;

		/// <summary>
		/// Memory is the only non-string field and uses a nullable 64-bit integer.
		/// </summary>
		private Int64? _Memory;

		private String _ServiceName;

		private String _Status;

		#endregion Private fields

        #region Properties

		[PropertyAttribute("DisplayName", ReadOnly=false, Key=false)]
		public String DisplayName 
		{
			get
			{
				return this._DisplayName;
			}
			set
			{
				base.SetValue("DisplayName", value);
				this._DisplayName = value;
			}
		}

		[PropertyAttribute("Memory", ReadOnly=false, Key=false)]
		public Int64? Memory 
		{
			get
			{
				return this._Memory;
			}
			set
			{
				// If SetValue throws, _Memory is left as it was.
				base.SetValue("Memory", value);
				this._Memory = value;
			}
		}

		[PropertyAttribute("ServiceName", ReadOnly=false, Key=false)]
		public String ServiceName 
		{
			get
			{
				return this._ServiceName;
			}
			set
			{
				base.SetValue("ServiceName", value);
				this._ServiceName = value;
			}
		}

		[PropertyAttribute("Status", ReadOnly=false, Key=false)]
		public String Status 
		{
			get
			{
				return this._Status;
			}
			set
			{
				base.SetValue("Status", value);
				this._Status = value;
			}
		}

		#endregion Properties

		#region Methods
		
		public static  new Services Create(SwisContext db, Services entityToCreate)
		{
			return Create<Services>(db, "Orion.Services", entityToCreate);
		}

		/// <summary>
		/// Creates the entity from this instance's own values, while the static overload above does
		/// the same for a passed entity.
		/// </summary>
		public Services Create(SwisContext db)
		{
			return Create<Services>(db, "Orion.Services", this);
		}

		/// <summary>
		/// This static lookup takes an explicit Uri string, while the instance Read below uses its
		/// own Uri.
		/// </summary>
		public static  new Services Read(SwisContext db, string Uri)
		{
			return Read<Services>(db, Uri);
		}

		public Services Read(SwisContext db)
		{
			return Read<Services>(db, this.Uri);
		}

		public static  new void Update(SwisContext db, Services entityToUpdate, string[] propertySet = null)
		{
			// Casting to object picks the base Update instead of recursing into this overload.
			Update(db, (object) entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			Update(db, (object) this, propertySet);
		}

		public static  new void Delete(SwisContext db, Services entityToDelete)
		{
			Delete(db, (object) entityToDelete);
		}

		public static  new void BulkDelete(SwisContext db, Services[] entitiesToDelete)
		{
			BulkDelete(db, (object[]) entitiesToDelete);
		}

		/// <summary>
		/// Binds to the static Services overload, which performs the object cast.
		/// </summary>
		public  new void Delete(SwisContext db)
		{
			Delete(db, this);
		}
		#endregion Methods
    }
}
