using System;
using ValteMex.InformationService.Linq;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// SwisEntity of type Orion.NotificationTypePermission.
	/// </summary>
	[Entity("Orion.NotificationTypePermission")]
	public class NotificationTypePermission : Entity, ISwisEntity
	{
		#region Member Variables
		/// <summary>
		/// Both fields are marked as keys, so a record is identified by the pair, not by either
		/// value alone.
		/// </summary>
		private Guid? _NotificationTypeID;
		private int? _RequiredRoleID;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationTypePermission"/> class.
		/// </summary>
        public NotificationTypePermission()
            : base()
		{
			// Maps the two key columns of NotificationTypePermissions.
			propertyMapping = new Dictionary<string, string>
			{
				{"NotificationTypeID", "dbo.NotificationTypePermissions.NotificationTypeID"},
				{"RequiredRoleID", "dbo.NotificationTypePermissions.RequiredRoleID"},
			};

		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets NotificationTypeID (key).
		/// </summary>
		[Property("NotificationTypeID", Key=true)]
		public Guid? NotificationTypeID
		{
			get { return _NotificationTypeID; }
			set
			{
				// Changing either key part changes which permission record this instance stands
				// for.
				SetValue("NotificationTypeID", value);
				_NotificationTypeID = value;
			}
		}

		/// <summary>
		/// Gets or sets RequiredRoleID (key).
		/// </summary>
		[Property("RequiredRoleID", Key=true)]
		public int? RequiredRoleID
		{
			get { return _RequiredRoleID; }
			set
			{
				// RequiredRoleID is the second half of the composite key; both parts must be set
				// before create.
				SetValue("RequiredRoleID", value);
				_RequiredRoleID = value;
			}
		}
		#endregion

		#region Data Access Methods
		/// <summary>
		/// Insert a <see cref="NotificationTypePermission"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToCreate">The <see cref="NotificationTypePermission"/> object to create.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>Returns the <see cref="NotificationTypePermission">NotificationTypePermission</see> object that was created.</returns>
		public static NotificationTypePermission Create(SwisContext db, NotificationTypePermission entityToCreate)
		{
			// Creating the same type and role pair twice gives a duplicate key, if the store
			// enforces the key.
			return SwisEntity.Create<NotificationTypePermission>(db, "Orion.NotificationTypePermission", entityToCreate);
		}

		/// <summary>
		/// Inserts the current <see cref="NotificationTypePermission"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>Returns the current <see cref="NotificationTypePermission">NotificationTypePermission</see> object that was created.</returns>
		public NotificationTypePermission Create(SwisContext db)
		{
			return SwisEntity.Create<NotificationTypePermission>(db, "Orion.NotificationTypePermission", this);
		}

		/// <summary>
		/// Select a <see cref="NotificationTypePermission"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="Uri">Given Uri of <see cref="NotificationTypePermission"/> object.</param>
		/// <returns>The <see cref="NotificationTypePermission"/> that was selected if the object was found, otherwise null.</returns>
		public static NotificationTypePermission Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<NotificationTypePermission>(db, Uri);
		}

		/// <summary>
		/// Select the current <see cref="NotificationTypePermission"/> object. Identical to (T)<see cref="ValteMex.InformationService.Linq.SwisEntity.Read(ValteMex.InformationService.Linq.SwisContext, string)">Read</see>(db, this.Uri)
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <returns>The <see cref="NotificationTypePermission"/> that was selected if the object was found, otherwise null.</returns>
		public NotificationTypePermission Read(SwisContext db)
		{
			// Reads by Uri, not by the key pair; the Uri must already be set.
			return SwisEntity.Read<NotificationTypePermission>(db, this.Uri);
		}

		/// <summary>
		/// Updates a <see cref="NotificationTypePermission"/> object in the data store using all Properties that are not read-only 
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToUpdate">Instance of a <see cref="NotificationTypePermission"/> object.</param>
		/// <param name="propertySet">An array of strings that specifies which property values to update for the given entityToUpdate object, otherwise null.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void Update(SwisContext db, NotificationTypePermission entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		/// <summary>
		/// Updates the current <see cref="NotificationTypePermission"/> object. Required SwisContext.IsTracking to be true.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="propertySet">An array of strings that specifies which property values to update for the current entity, otherwise null.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			// Updating key columns through the tracked path changes the record's identity.
			SwisEntity.Update(db, this, propertySet);
		}

		/// <summary>
		/// Deletes a <see cref="NotificationTypePermission"/> object in the data store.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToDelete">The <see cref="NotificationTypePermission"/> object to delete.</param>
		/// <seealso cref="NotificationTypePermission.Delete(SwisContext)"/>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void Delete(SwisContext db, NotificationTypePermission entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// Bulk-deletes an array of <see cref="NotificationTypePermission">NotificationTypePermission</see> object(s) in the data store.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entitiesToDelete">The IEnumerable of <see cref="NotificationTypePermission"/> object(s) to delete.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void BulkDelete(SwisContext db, NotificationTypePermission[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		/// <summary>
		/// Deletes the current <see cref="NotificationTypePermission"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
		#endregion
	}
}
