using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.Core.System 
{
	/// <summary>
	/// Provides access to SWIS System.Feature Entity.
	/// </summary>
	[Entity("System.Feature")]
	public class Feature : Entity, ISwisEntity
	{
		#region Constructors...
		public Feature()
		{
			// The mapping starts empty on every new instance and is filled by nothing in this
			// class.
			this.propertyMapping = new Dictionary<string, string>();
		}
		#endregion


		/// <summary>
		/// string
		/// </summary>
		private string _Name;
		/// <summary>
		/// Name is the only property marked Key = true here, so it is the one field that identifies
		/// a System.Feature record.
		/// </summary>
		[Property("Name", Key = true)]
		public string Name
		{ 
			get 
			{ 
				return this._Name; 
			}
			set
			{ 
				// SetValue receives the incoming value before the backing field is overwritten, so
				// anything SetValue records still sits alongside the previous _Name. The "Name"
				// string must match the Property attribute name exactly, since it is passed as a
				// plain string.
				this.SetValue("Name", value);
				this._Name = value; 
			}
		}

		#region For ISwisEntity Interface support...
		/// <summary>
		/// Create a new instance of the Entity in the database using the values of the specified Feature.
		/// </summary>
        /// <param name="db">A Framework context object, can't be NULL.</param>
        /// <param name="entityToCreate">The new instance of the Feature object, can't be NULL</param>
        /// <returns>An instance of a Feature with no field marked with PropertyAttribute updated with value received from ValteMex Orion, otherwise NULL.</returns>
        /// <exception cref="global::System.Exception">When Entity search failed with an exception.</exception>
		public static Feature Create(SwisContext db, Feature entityToCreate)
		{
			// The "System.Feature" string repeats the Entity attribute value. If only one is
			// renamed, Create and the attribute name different entities.
			return SwisEntity.Create<Feature>(db, "System.Feature", entityToCreate);
		}

        /// <summary>
		/// Create a new instance of the Entity in the database using the values of the current Feature.
		/// </summary>
        /// <param name="db">A Framework context object, can't be NULL.</param>
        /// <returns>An instance of a Feature with no field marked with PropertyAttribute updated with value received from ValteMex Orion, otherwise NULL.</returns>
        /// <exception cref="global::System.Exception">When Entity search failed with an exception.</exception>
		public Feature Create(SwisContext db)
		{
			// This passes the current instance itself, so the call behaves like the static Create
			// with this object as entityToCreate.
			return SwisEntity.Create<Feature>(db, "System.Feature", this);
		}

		/// <summary>
		/// Read the specified Feature from database.
		/// </summary>
		/// <param name="db">A Framework context object, can't be NULL.</param>
		/// <param name="Uri">The Uri of the Feature object to find, can't be NULL</param>
        /// <returns>An instance of a Feature with no field marked with PropertyAttribute updated with value read from database, otherwise NULL.</returns>
        /// <exception cref="global::System.Exception">When Entity search failed with an exception.</exception>
		public static Feature Read(SwisContext db, string Uri)
		{
			// The Uri parameter shadows the inherited Uri member inside this method, so only the
			// argument is used.
			return SwisEntity.Read<Feature>(db, Uri);
		}

		/// <summary>
		/// Read the current Feature from database, using the Uri value.
		/// </summary>
		/// <param name="db">A Framework context object, can't be NULL.</param>        
        /// <returns>An instance of a Feature with all fields marked with PropertyAttribute updated with value read from database, otherwise NULL.</returns>
        /// <exception cref="global::System.Exception">When Entity search failed with an exception.</exception>
		public Feature Read(SwisContext db)
		{
			// This looks up by the inherited Uri value, not by Name. A Feature that has only Name
			// set reads with whatever Uri currently holds.
			return SwisEntity.Read<Feature>(db, Uri);
		}

		/// <summary>
		/// Update the specified Feature to database.
		/// </summary>
        /// <param name="db">A Framework context object, can't be NULL.</param>
        /// <param name="entityToUpdate">An instance of a Feature to update in database, can't be NULL</param>
        /// <param name="propertySet">An optional set of properties to update.</param>
        /// <exception cref="global::System.Exception">When Entity search failed with an exception.</exception>
		public static void Update(SwisContext db, Feature entityToUpdate, string[] propertySet = null)
		{
			// A null propertySet is passed through unchanged, so what gets written when no set is
			// given depends on SwisEntity.Update.
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		/// <summary>
		/// Update the current Feature to database.
		/// </summary>
        /// <param name="db">A Framework context object, can't be NULL.</param>
        /// <param name="propertySet">An optional set of properties to update.</param>
        /// <exception cref="global::System.Exception">When Entity search failed with an exception.</exception>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			// This is the instance form of the static Update and passes this together with the
			// same optional propertySet.
			SwisEntity.Update(db, this, propertySet);
		}

		/// <summary>
		/// Delete the specified Feature to database.
		/// </summary>
        /// <param name="db">A Framework context object, can't be NULL.</param>
        /// <param name="entityToDelete">An instance of a Feature to delete in database, can't be NULL</param>
        /// <exception cref="global::System.Exception">When Entity search failed with an exception.</exception>
		public static void Delete(SwisContext db, Feature entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

       /// <summary>
		/// Delete multiple Features from the database using entity URI's.
		/// </summary>
        /// <param name="db">A Framework context object, can't be NULL.</param>
        /// <param name="entitiesToDelete">An array of a Features object with the Uri fields correctly initialized, can't be NULL.</param>
        /// <exception cref="global::System.Exception">When Entity operation fails with an exception.</exception>
		public static void BulkDelete(SwisContext db, Feature[] entitiesToDelete)
		{
			// Each element is expected to carry an initialized Uri. The whole array goes through
			// in one call, not as a Delete per element.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		/// <summary>
		/// Delete the current Feature to database.
		/// </summary>
        /// <param name="db">A Framework context object, can't be NULL.</param>
        /// <exception cref="global::System.Exception">When Entity search failed with an exception.</exception>
		public void Delete(SwisContext db)
		{
			// This is the instance form of the static Delete and passes this.
			SwisEntity.Delete(db, this);
		}
		#endregion

	}
}
