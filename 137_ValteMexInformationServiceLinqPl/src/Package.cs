using System;
using ValteMex.InformationService.Linq;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// SwisEntity of type Orion.Package.
	/// </summary>
	[Entity("Orion.Package")]
	public class Package : Entity, ISwisEntity
	{
		#region Member Variables
		/// <summary>
		/// Id is a string key, not a number, so comparisons are on the text.
		/// </summary>
		private string _Id;
		private string _Version;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="Package"/> class.
		/// </summary>
        public Package()
            : base()
		{
			// Maps to Orion.Package columns rather than dbo tables, unlike the tables mapped in
			// the other entities.
			propertyMapping = new Dictionary<string, string>
			{
				{"Id", "Orion.Package.Id"},
				{"Version", "Orion.Package.Version"},
			};

		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets Id (key).
		/// </summary>
		[Property("Id", Key=true)]
		public string Id
		{
			get { return _Id; }
			set
			{
				// Changing Id changes which package record this instance refers to.
				SetValue("Id", value);
				_Id = value;
			}
		}

		/// <summary>
		/// Gets or sets Version.
		/// </summary>
		[Property("Version")]
		public string Version
		{
			get { return _Version; }
			set
			{
				// Version is free text; no ordering or format is checked here.
				SetValue("Version", value);
				_Version = value;
			}
		}
		#endregion

		#region Data Access Methods
		/// <summary>
		/// Insert a <see cref="Package"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToCreate">The <see cref="Package"/> object to create.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>Returns the <see cref="Package">Package</see> object that was created.</returns>
		public static Package Create(SwisContext db, Package entityToCreate)
		{
			// Creating with an existing Id gives a duplicate key, if the store enforces it.
			return SwisEntity.Create<Package>(db, "Orion.Package", entityToCreate);
		}

		/// <summary>
		/// Inserts the current <see cref="Package"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>Returns the current <see cref="Package">Package</see> object that was created.</returns>
		public Package Create(SwisContext db)
		{
			return SwisEntity.Create<Package>(db, "Orion.Package", this);
		}

		/// <summary>
		/// Select a <see cref="Package"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="Uri">Given Uri of <see cref="Package"/> object.</param>
		/// <returns>The <see cref="Package"/> that was selected if the object was found, otherwise null.</returns>
		public static Package Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<Package>(db, Uri);
		}

		/// <summary>
		/// Select the current <see cref="Package"/> object. Identical to (T)<see cref="ValteMex.InformationService.Linq.SwisEntity.Read(ValteMex.InformationService.Linq.SwisContext, string)">Read</see>(db, this.Uri)
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <returns>The <see cref="Package"/> that was selected if the object was found, otherwise null.</returns>
		public Package Read(SwisContext db)
		{
			// Reads by this.Uri; an Id alone is not enough.
			return SwisEntity.Read<Package>(db, this.Uri);
		}

		/// <summary>
		/// Updates a <see cref="Package"/> object in the data store using all Properties that are not read-only 
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToUpdate">Instance of a <see cref="Package"/> object.</param>
		/// <param name="propertySet">An array of strings that specifies which property values to update for the given entityToUpdate object, otherwise null.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void Update(SwisContext db, Package entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		/// <summary>
		/// Updates the current <see cref="Package"/> object. Required SwisContext.IsTracking to be true.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="propertySet">An array of strings that specifies which property values to update for the current entity, otherwise null.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			// The Version change is sent only if it was recorded through SetValue.
			SwisEntity.Update(db, this, propertySet);
		}

		/// <summary>
		/// Deletes a <see cref="Package"/> object in the data store.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToDelete">The <see cref="Package"/> object to delete.</param>
		/// <seealso cref="Package.Delete(SwisContext)"/>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void Delete(SwisContext db, Package entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// Bulk-deletes an array of <see cref="Package">Package</see> object(s) in the data store.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entitiesToDelete">The IEnumerable of <see cref="Package"/> object(s) to delete.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void BulkDelete(SwisContext db, Package[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		/// <summary>
		/// Deletes the current <see cref="Package"/> object.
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
