/*
 * Describes an SMTP server record for the Orion.SMTPServers entity, mapping each property to a
 * dbo.SMTPServers column and passing persistence calls to the base Entity class under that entity
 * name. Every property setter calls SetValue with its own name before writing its backing field,
 * and the attribute name, the SetValue name and the mapping key use the same string for each
 * property.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	[EntityAttribute("Orion.SMTPServers")]
	public class SMTPServers : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		public SMTPServers()
		{
			// There are seven entries, one per property, and each key matches the name passed to
			// SetValue and PropertyAttribute.
			this.propertyMapping = new Dictionary<string, string>
			{
				{"Address", "dbo.SMTPServers.Address" },
				{"BackupServerID", "dbo.SMTPServers.BackupServerID" },
				{"CredentialID", "dbo.SMTPServers.CredentialID" },
				{"EnabledSSL", "dbo.SMTPServers.EnabledSSL" },
				{"IsDefault", "dbo.SMTPServers.IsDefault" },
				{"Port", "dbo.SMTPServers.Port" },
				{"SMTPServerID", "dbo.SMTPServers.SMTPServerID" }
			};
		}

		#region Private fields

		private String _Address;

		private Int32? _BackupServerID;

		private Int32? _CredentialID;

		private Boolean? _EnabledSSL;

		private Boolean? _IsDefault;

		private Int32? _Port;

		private Int32? _SMTPServerID;

		#endregion Private fields

        #region Properties

		[PropertyAttribute("Address", ReadOnly=false, Key=false)]
		public String Address 
		{
			get
			{
				return this._Address;
			}
			set
			{
				// SetValue runs first, so if it throws, _Address keeps its previous value.
				base.SetValue("Address", value);
				this._Address = value;
			}
		}

		[PropertyAttribute("BackupServerID", ReadOnly=false, Key=false)]
		public Int32? BackupServerID 
		{
			get
			{
				return this._BackupServerID;
			}
			set
			{
				base.SetValue("BackupServerID", value);
				this._BackupServerID = value;
			}
		}

		[PropertyAttribute("CredentialID", ReadOnly=false, Key=false)]
		public Int32? CredentialID 
		{
			get
			{
				return this._CredentialID;
			}
			set
			{
				base.SetValue("CredentialID", value);
				this._CredentialID = value;
			}
		}

		[PropertyAttribute("EnabledSSL", ReadOnly=false, Key=false)]
		public Boolean? EnabledSSL 
		{
			get
			{
				return this._EnabledSSL;
			}
			set
			{
				base.SetValue("EnabledSSL", value);
				this._EnabledSSL = value;
			}
		}

		[PropertyAttribute("IsDefault", ReadOnly=false, Key=false)]
		public Boolean? IsDefault 
		{
			get
			{
				return this._IsDefault;
			}
			set
			{
				base.SetValue("IsDefault", value);
				this._IsDefault = value;
			}
		}

		[PropertyAttribute("Port", ReadOnly=false, Key=false)]
		public Int32? Port 
		{
			get
			{
				return this._Port;
			}
			set
			{
				base.SetValue("Port", value);
				this._Port = value;
			}
		}

		/// <summary>
		/// SMTPServerID is the only property marked Key=true. It is nullable, so a new instance has
		/// no key until one is assigned.
		/// </summary>
		[PropertyAttribute("SMTPServerID", ReadOnly=false, Key=true)]
		public Int32? SMTPServerID 
		{
			get
			{
				return this._SMTPServerID;
			}
			set
			{
				base.SetValue("SMTPServerID", value);
				this._SMTPServerID = value;
			}
		}

		#endregion Properties

		#region Methods
		
		/// <summary>
		/// Static Create hides the base member with new and names the entity explicitly, matching
		/// the EntityAttribute above.
		/// </summary>
		public static  new SMTPServers Create(SwisContext db, SMTPServers entityToCreate)
		{
			return Create<SMTPServers>(db, "Orion.SMTPServers", entityToCreate);
		}

		public SMTPServers Create(SwisContext db)
		{
			return Create<SMTPServers>(db, "Orion.SMTPServers", this);
		}

		public static  new SMTPServers Read(SwisContext db, string Uri)
		{
			return Read<SMTPServers>(db, Uri);
		}

		/// <summary>
		/// Reads a fresh copy by this instance's Uri and returns it, and only the Uri of this
		/// object is passed along.
		/// </summary>
		public SMTPServers Read(SwisContext db)
		{
			return Read<SMTPServers>(db, this.Uri);
		}

		public static  new void Update(SwisContext db, SMTPServers entityToUpdate, string[] propertySet = null)
		{
			// The cast to object routes the call to the base overload instead of back into this
			// static method. A null propertySet is passed through unchanged.
			Update(db, (object) entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			Update(db, (object) this, propertySet);
		}

		public static  new void Delete(SwisContext db, SMTPServers entityToDelete)
		{
			Delete(db, (object) entityToDelete);
		}

		public static  new void BulkDelete(SwisContext db, SMTPServers[] entitiesToDelete)
		{
			// The array cast to object[] likewise reaches the base BulkDelete rather than this
			// overload.
			BulkDelete(db, (object[]) entitiesToDelete);
		}

		public  new void Delete(SwisContext db)
		{
			Delete(db, this);
		}
		#endregion Methods
    }
}
