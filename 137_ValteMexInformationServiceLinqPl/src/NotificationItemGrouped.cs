using System;
using ValteMex.InformationService.Linq;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// SwisEntity of type Orion.NotificationItemGrouped.
	/// </summary>
	[Entity("Orion.NotificationItemGrouped")]
	public class NotificationItemGrouped : Entity, ISwisEntity
	{
		#region Member Variables
		/// <summary>
		/// This entity has no navigation caches, only column fields and invoke wrappers.
		/// </summary>
		private bool? _AcknowledgeByItemId;
		private string _CustomDismissButtonText;
		private string _DetailsPageLink;
		private string _DetailsPageLinkCaption;
		private string _DisplayAs;
		private bool? _HideDismissButton;
		private string _ImageLink;
		private string _Message;
		private Guid? _NotificationID;
		private DateTime? _Timestamp;
		private Guid? _TypeID;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationItemGrouped"/> class.
		/// </summary>
        public NotificationItemGrouped()
            : base()
		{
			// Every property maps to a column of NotificationItemsGrouped; the keys must stay
			// equal to the Property attribute names.
			propertyMapping = new Dictionary<string, string>
			{
				{"AcknowledgeByItemId", "dbo.NotificationItemsGrouped.AcknowledgeByItemId"},
				{"CustomDismissButtonText", "dbo.NotificationItemsGrouped.CustomDismissButtonText"},
				{"DetailsPageLink", "dbo.NotificationItemsGrouped.DetailsPageLink"},
				{"DetailsPageLinkCaption", "dbo.NotificationItemsGrouped.DetailsPageLinkCaption"},
				{"DisplayAs", "dbo.NotificationItemsGrouped.DisplayAs"},
				{"HideDismissButton", "dbo.NotificationItemsGrouped.HideDismissButton"},
				{"ImageLink", "dbo.NotificationItemsGrouped.ImageLink"},
				{"Message", "dbo.NotificationItemsGrouped.Message"},
				{"NotificationID", "dbo.NotificationItemsGrouped.NotificationID"},
				{"Timestamp", "dbo.NotificationItemsGrouped.Timestamp"},
				{"TypeID", "dbo.NotificationItemsGrouped.TypeID"},
			};

		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets AcknowledgeByItemId.
		/// </summary>
		[Property("AcknowledgeByItemId")]
		public bool? AcknowledgeByItemId
		{
			get { return _AcknowledgeByItemId; }
			set
			{
				// Each setter records the change before storing the value, so Update can see which
				// columns changed.
				SetValue("AcknowledgeByItemId", value);
				_AcknowledgeByItemId = value;
			}
		}

		/// <summary>
		/// Gets or sets CustomDismissButtonText.
		/// </summary>
		[Property("CustomDismissButtonText")]
		public string CustomDismissButtonText
		{
			get { return _CustomDismissButtonText; }
			set
			{
				SetValue("CustomDismissButtonText", value);
				_CustomDismissButtonText = value;
			}
		}

		/// <summary>
		/// Gets or sets DetailsPageLink.
		/// </summary>
		[Property("DetailsPageLink")]
		public string DetailsPageLink
		{
			get { return _DetailsPageLink; }
			set
			{
				SetValue("DetailsPageLink", value);
				_DetailsPageLink = value;
			}
		}

		/// <summary>
		/// Gets or sets DetailsPageLinkCaption.
		/// </summary>
		[Property("DetailsPageLinkCaption")]
		public string DetailsPageLinkCaption
		{
			get { return _DetailsPageLinkCaption; }
			set
			{
				SetValue("DetailsPageLinkCaption", value);
				_DetailsPageLinkCaption = value;
			}
		}

		/// <summary>
		/// Gets or sets DisplayAs.
		/// </summary>
		[Property("DisplayAs")]
		public string DisplayAs
		{
			get { return _DisplayAs; }
			set
			{
				// DisplayAs is free text; no set of allowed values is enforced here.
				SetValue("DisplayAs", value);
				_DisplayAs = value;
			}
		}

		/// <summary>
		/// Gets or sets HideDismissButton.
		/// </summary>
		[Property("HideDismissButton")]
		public bool? HideDismissButton
		{
			get { return _HideDismissButton; }
			set
			{
				SetValue("HideDismissButton", value);
				_HideDismissButton = value;
			}
		}

		/// <summary>
		/// Gets or sets ImageLink.
		/// </summary>
		[Property("ImageLink")]
		public string ImageLink
		{
			get { return _ImageLink; }
			set
			{
				SetValue("ImageLink", value);
				_ImageLink = value;
			}
		}

		/// <summary>
		/// Gets or sets Message.
		/// </summary>
		[Property("Message")]
		public string Message
		{
			get { return _Message; }
			set
			{
				SetValue("Message", value);
				_Message = value;
			}
		}

		/// <summary>
		/// Gets or sets NotificationID.
		/// </summary>
		[Property("NotificationID")]
		public Guid? NotificationID
		{
			get { return _NotificationID; }
			set
			{
				SetValue("NotificationID", value);
				_NotificationID = value;
			}
		}

		/// <summary>
		/// Gets or sets Timestamp.
		/// </summary>
		[Property("Timestamp")]
		public DateTime? Timestamp
		{
			get { return _Timestamp; }
			set
			{
				SetValue("Timestamp", value);
				_Timestamp = value;
			}
		}

		/// <summary>
		/// Gets or sets TypeID (key).
		/// </summary>
		[Property("TypeID", Key=true)]
		public Guid? TypeID
		{
			get { return _TypeID; }
			set
			{
				// TypeID is the only key, so items of the same type share a key value here.
				SetValue("TypeID", value);
				_TypeID = value;
			}
		}
		#endregion

		#region Data Access Methods
		/// <summary>
		/// Invoke "AcknowledgeAll" on <see cref="ValteMex.InformationService.Linq.Plugins.OLM.Orion.NotificationItemGrouped"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="parameters">The parameters for the stored procedure.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>A <see cref="SwisEntity"/> object if one is returned, otherwise <c>null</c>.</returns>
		public static T AcknowledgeAll<T>(SwisContext db, params object[] parameters)
		{
			// Generic form: the verb's result is converted to T, and null comes back when nothing
			// is returned.
			return SwisEntity.Invoke<T>(db, "Orion.NotificationItemGrouped", "AcknowledgeAll", parameters);
		}

		/// <summary>
		/// Invoke "AcknowledgeAll" on <see cref="ValteMex.InformationService.Linq.Plugins.OLM.Orion.NotificationItemGrouped"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="parameters">The parameters for the stored procedure.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void AcknowledgeAll(SwisContext db, params object[] parameters)
		{
			// Void form: the verb is invoked and any result is discarded; parameters pass through
			// unchecked, so their count and order must match what the verb expects.
			SwisEntity.Invoke<object>(db, "Orion.NotificationItemGrouped", "AcknowledgeAll", parameters);
		}
		/// <summary>
		/// Invoke "AcknowledgeById" on <see cref="ValteMex.InformationService.Linq.Plugins.OLM.Orion.NotificationItemGrouped"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="parameters">The parameters for the stored procedure.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>A <see cref="SwisEntity"/> object if one is returned, otherwise <c>null</c>.</returns>
		public static T AcknowledgeById<T>(SwisContext db, params object[] parameters)
		{
			// The verb name is passed as a string literal, so a spelling change here is not caught
			// at compile time.
			return SwisEntity.Invoke<T>(db, "Orion.NotificationItemGrouped", "AcknowledgeById", parameters);
		}

		/// <summary>
		/// Invoke "AcknowledgeById" on <see cref="ValteMex.InformationService.Linq.Plugins.OLM.Orion.NotificationItemGrouped"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="parameters">The parameters for the stored procedure.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void AcknowledgeById(SwisContext db, params object[] parameters)
		{
			// Void form of AcknowledgeById; the result is discarded.
			SwisEntity.Invoke<object>(db, "Orion.NotificationItemGrouped", "AcknowledgeById", parameters);
		}
		/// <summary>
		/// Invoke "AcknowledgeByType" on <see cref="ValteMex.InformationService.Linq.Plugins.OLM.Orion.NotificationItemGrouped"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="parameters">The parameters for the stored procedure.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>A <see cref="SwisEntity"/> object if one is returned, otherwise <c>null</c>.</returns>
		public static T AcknowledgeByType<T>(SwisContext db, params object[] parameters)
		{
			// Generic AcknowledgeByType; the result is converted to T, or null when nothing is
			// returned.
			return SwisEntity.Invoke<T>(db, "Orion.NotificationItemGrouped", "AcknowledgeByType", parameters);
		}

		/// <summary>
		/// Invoke "AcknowledgeByType" on <see cref="ValteMex.InformationService.Linq.Plugins.OLM.Orion.NotificationItemGrouped"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="parameters">The parameters for the stored procedure.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void AcknowledgeByType(SwisContext db, params object[] parameters)
		{
			// Void form of AcknowledgeByType; the result is discarded.
			SwisEntity.Invoke<object>(db, "Orion.NotificationItemGrouped", "AcknowledgeByType", parameters);
		}
		/// <summary>
		/// Invoke "UnAcknowledgeById" on <see cref="ValteMex.InformationService.Linq.Plugins.OLM.Orion.NotificationItemGrouped"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="parameters">The parameters for the stored procedure.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>A <see cref="SwisEntity"/> object if one is returned, otherwise <c>null</c>.</returns>
		public static T UnAcknowledgeById<T>(SwisContext db, params object[] parameters)
		{
			// Reverses AcknowledgeById through a separate verb; the result is converted to T.
			return SwisEntity.Invoke<T>(db, "Orion.NotificationItemGrouped", "UnAcknowledgeById", parameters);
		}

		/// <summary>
		/// Invoke "UnAcknowledgeById" on <see cref="ValteMex.InformationService.Linq.Plugins.OLM.Orion.NotificationItemGrouped"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="parameters">The parameters for the stored procedure.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void UnAcknowledgeById(SwisContext db, params object[] parameters)
		{
			// Void form of UnAcknowledgeById; the result is discarded.
			SwisEntity.Invoke<object>(db, "Orion.NotificationItemGrouped", "UnAcknowledgeById", parameters);
		}
		/// <summary>
		/// Invoke "UnAcknowledgeByType" on <see cref="ValteMex.InformationService.Linq.Plugins.OLM.Orion.NotificationItemGrouped"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="parameters">The parameters for the stored procedure.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>A <see cref="SwisEntity"/> object if one is returned, otherwise <c>null</c>.</returns>
		public static T UnAcknowledgeByType<T>(SwisContext db, params object[] parameters)
		{
			// Generic UnAcknowledgeByType; the result is converted to T.
			return SwisEntity.Invoke<T>(db, "Orion.NotificationItemGrouped", "UnAcknowledgeByType", parameters);
		}

		/// <summary>
		/// Invoke "UnAcknowledgeByType" on <see cref="ValteMex.InformationService.Linq.Plugins.OLM.Orion.NotificationItemGrouped"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="parameters">The parameters for the stored procedure.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void UnAcknowledgeByType(SwisContext db, params object[] parameters)
		{
			// Void form of UnAcknowledgeByType; the result is discarded.
			SwisEntity.Invoke<object>(db, "Orion.NotificationItemGrouped", "UnAcknowledgeByType", parameters);
		}

		/// <summary>
		/// Insert a <see cref="NotificationItemGrouped"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToCreate">The <see cref="NotificationItemGrouped"/> object to create.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>Returns the <see cref="NotificationItemGrouped">NotificationItemGrouped</see> object that was created.</returns>
		public static NotificationItemGrouped Create(SwisContext db, NotificationItemGrouped entityToCreate)
		{
			// The entity type name must match the Entity attribute, or the insert goes to a
			// different entity.
			return SwisEntity.Create<NotificationItemGrouped>(db, "Orion.NotificationItemGrouped", entityToCreate);
		}

		/// <summary>
		/// Inserts the current <see cref="NotificationItemGrouped"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>Returns the current <see cref="NotificationItemGrouped">NotificationItemGrouped</see> object that was created.</returns>
		public NotificationItemGrouped Create(SwisContext db)
		{
			return SwisEntity.Create<NotificationItemGrouped>(db, "Orion.NotificationItemGrouped", this);
		}

		/// <summary>
		/// Select a <see cref="NotificationItemGrouped"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="Uri">Given Uri of <see cref="NotificationItemGrouped"/> object.</param>
		/// <returns>The <see cref="NotificationItemGrouped"/> that was selected if the object was found, otherwise null.</returns>
		public static NotificationItemGrouped Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<NotificationItemGrouped>(db, Uri);
		}

		/// <summary>
		/// Select the current <see cref="NotificationItemGrouped"/> object. Identical to (T)<see cref="ValteMex.InformationService.Linq.SwisEntity.Read(ValteMex.InformationService.Linq.SwisContext, string)">Read</see>(db, this.Uri)
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <returns>The <see cref="NotificationItemGrouped"/> that was selected if the object was found, otherwise null.</returns>
		public NotificationItemGrouped Read(SwisContext db)
		{
			// Reads by this.Uri; the result is null when no record has that Uri.
			return SwisEntity.Read<NotificationItemGrouped>(db, this.Uri);
		}

		/// <summary>
		/// Updates a <see cref="NotificationItemGrouped"/> object in the data store using all Properties that are not read-only 
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToUpdate">Instance of a <see cref="NotificationItemGrouped"/> object.</param>
		/// <param name="propertySet">An array of strings that specifies which property values to update for the given entityToUpdate object, otherwise null.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void Update(SwisContext db, NotificationItemGrouped entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		/// <summary>
		/// Updates the current <see cref="NotificationItemGrouped"/> object. Required SwisContext.IsTracking to be true.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="propertySet">An array of strings that specifies which property values to update for the current entity, otherwise null.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			// Depends on changes tracked by SetValue, so tracking must be on.
			SwisEntity.Update(db, this, propertySet);
		}

		/// <summary>
		/// Deletes a <see cref="NotificationItemGrouped"/> object in the data store.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToDelete">The <see cref="NotificationItemGrouped"/> object to delete.</param>
		/// <seealso cref="NotificationItemGrouped.Delete(SwisContext)"/>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void Delete(SwisContext db, NotificationItemGrouped entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// Bulk-deletes an array of <see cref="NotificationItemGrouped">NotificationItemGrouped</see> object(s) in the data store.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entitiesToDelete">The IEnumerable of <see cref="NotificationItemGrouped"/> object(s) to delete.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void BulkDelete(SwisContext db, NotificationItemGrouped[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		/// <summary>
		/// Deletes the current <see cref="NotificationItemGrouped"/> object.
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
