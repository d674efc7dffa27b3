/*
 * Models a configurable setting in the Orion.Settings entity, holding its current and default
 * values together with Minimum, Maximum, units and descriptive text, each mapped to a dbo.Settings
 * column. Setters route every change through SetValue and then the backing field. The static and
 * instance methods hand persistence to the base Entity class under the Orion.Settings name.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	[EntityAttribute("Orion.Settings")]
	public class Settings : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		public Settings()
		{
			// There are nine entries, one for each property defined below, with no aliases.
			this.propertyMapping = new Dictionary<string, string>
			{
				{"CurrentValue", "dbo.Settings.CurrentValue" },
				{"DefaultValue", "dbo.Settings.DefaultValue" },
				{"Description", "dbo.Settings.Description" },
				{"Hint", "dbo.Settings.Hint" },
				{"Maximum", "dbo.Settings.Maximum" },
				{"Minimum", "dbo.Settings.Minimum" },
				{"Name", "dbo.Settings.Name" },
				{"SettingID", "dbo.Settings.SettingID" },
				{"Units", "dbo.Settings.Units" }
			};
		}

		#region Private fields

		/// <summary>
		/// The numeric values use nullable Single, so they hold about seven significant digits, and
		/// a value such as 16777217 is stored as 16777216.
		/// </summary>
		private Single? _CurrentValue;

		private Single? _DefaultValue;

		private String _Description;

		private String _Hint;

		private Single? _Maximum;

		private Single? _Minimum;

		private String _Name;

		private String _SettingID;

		private String _Units;

		#endregion Private fields

        #region Properties

		[PropertyAttribute("CurrentValue", ReadOnly=false, Key=false)]
		public Single? CurrentValue 
		{
			get
			{
				return this._CurrentValue;
			}
			set
			{
				// Any value, null included, is accepted and stored, and this setter does not
				// compare it with Minimum or Maximum.
				base.SetValue("CurrentValue", value);
				this._CurrentValue = value;
			}
		}

		[PropertyAttribute("DefaultValue", ReadOnly=false, Key=false)]
		public Single? DefaultValue 
		{
			get
			{
				return this._DefaultValue;
			}
			set
			{
				base.SetValue("DefaultValue", value);
				this._DefaultValue = value;
			}
		}

		[PropertyAttribute("Description", ReadOnly=false, Key=false)]
		public String Description 
		{
			get
			{
				return this._Description;
			}
			set
			{
				base.SetValue("Description", value);
				this._Description = value;
			}
		}

		[PropertyAttribute("Hint", ReadOnly=false, Key=false)]
		public String Hint 
		{
			get
			{
				return this._Hint;
			}
			set
			{
				base.SetValue("Hint", value);
				this._Hint = value;
			}
		}

		[PropertyAttribute("Maximum", ReadOnly=false, Key=false)]
		public Single? Maximum 
		{
			get
			{
				return this._Maximum;
			}
			set
			{
				base.SetValue("Maximum", value);
				this._Maximum = value;
			}
		}

		[PropertyAttribute("Minimum", ReadOnly=false, Key=false)]
		public Single? Minimum 
		{
			get
			{
				return this._Minimum;
			}
			set
			{
				base.SetValue("Minimum", value);
				this._Minimum = value;
			}
		}

		[PropertyAttribute("Name", ReadOnly=false, Key=false)]
		public String Name 
		{
			get
			{
				return this._Name;
			}
			set
			{
				base.SetValue("Name", value);
				this._Name = value;
			}
		}

		/// <summary>
		/// The key is a string, unlike SMTPServerID and SiteID, which are integers.
		/// </summary>
		[PropertyAttribute("SettingID", ReadOnly=false, Key=true)]
		public String SettingID 
		{
			get
			{
				return this._SettingID;
			}
			set
			{
				// SetValue is called before _SettingID changes, so a throw leaves the old key in
				// place.
				base.SetValue("SettingID", value);
				this._SettingID = value;
			}
		}

		[PropertyAttribute("Units", ReadOnly=false, Key=false)]
		public String Units 
		{
			get
			{
				return this._Units;
			}
			set
			{
				base.SetValue("Units", value);
				this._Units = value;
			}
		}

		#endregion Properties

		#region Methods
		
		/// <summary>
		/// Passes the entity name explicitly, and it matches the EntityAttribute value on the
		/// class.
		/// </summary>
		public static  new Settings Create(SwisContext db, Settings entityToCreate)
		{
			return Create<Settings>(db, "Orion.Settings", entityToCreate);
		}

		public Settings Create(SwisContext db)
		{
			return Create<Settings>(db, "Orion.Settings", this);
		}

		public static  new Settings Read(SwisContext db, string Uri)
		{
			return Read<Settings>(db, Uri);
		}

		public Settings Read(SwisContext db)
		{
			return Read<Settings>(db, this.Uri);
		}

		public static  new void Update(SwisContext db, Settings entityToUpdate, string[] propertySet = null)
		{
			// The object cast keeps this call from resolving to itself.
			Update(db, (object) entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			// Sends this instance through the base overload, and a null propertySet is forwarded
			// as is.
			Update(db, (object) this, propertySet);
		}

		public static  new void Delete(SwisContext db, Settings entityToDelete)
		{
			Delete(db, (object) entityToDelete);
		}

		public static  new void BulkDelete(SwisContext db, Settings[] entitiesToDelete)
		{
			// The object[] cast reaches the base BulkDelete rather than this method.
			BulkDelete(db, (object[]) entitiesToDelete);
		}

		public  new void Delete(SwisContext db)
		{
			Delete(db, this);
		}
		#endregion Methods
    }
}
