/*
 * Maps the "Orion.NodeCategories" entity onto two properties: a nullable CategoryID flagged
 * Key=true and a string Description. The constructor maps both properties to "dbo.NodeCategories"
 * column names. Each setter calls SetValue before storing the backing field. The static and
 * instance Create, Read, Update and Delete methods forward to base helpers using the entity name
 * or this instance.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	using global::System;
	using global::System.Linq;
	using global::System.Collections.Generic;
	using global::System.ComponentModel;
	using global::System.Diagnostics;

	using global::System.Runtime.Serialization;

	using ValteMex.InformationService.Linq;

	/// <summary>
	/// Mapping of the "Orion.NodeCategories" entity.
	/// </summary>
	[Entity("Orion.NodeCategories")]
	public class NodeCategories : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		/// <summary>
		/// CategoryID is the only property flagged Key=true. It stays null until set.
		/// </summary>
		private Nullable<int> _CategoryID;
		private String _Description;
	
		public NodeCategories()
		{
			// Both entries point at "dbo.NodeCategories" columns, not at "Orion." qualified names.
			propertyMapping = new global::System.Collections.Generic.Dictionary<global::System.String, global::System.String>
			{
				{"CategoryID", "dbo.NodeCategories.CategoryID"},
				{"Description", "dbo.NodeCategories.Description"}
			};
		}
			/// <summary>
			/// Gets or sets "CategoryID" property.
			/// </summary>
			[Property("CategoryID", Key=true)]
			public Nullable<int> CategoryID
			{
				get { return _CategoryID; }
				set 
				{ 
					// SetValue receives the key value before the backing field is written.
					SetValue("CategoryID", value);
					_CategoryID = value;
				}
			}

			/// <summary>
			/// Gets or sets "Description" property.
			/// </summary>
			[Property("Description")]
			public String Description
			{
				get { return _Description; }
				set 
				{ 
					SetValue("Description", value);
					_Description = value;
				}
			}

		public static NodeCategories Create(SwisContext db, NodeCategories entityToCreate)
		{
			// The literal entity name passed here matches the Entity attribute.
			return Create(db, "Orion.NodeCategories", entityToCreate);
		}

		public NodeCategories Create(SwisContext db)
		{
			return Create<NodeCategories>(db, "Orion.NodeCategories", this);
		}

		public static NodeCategories Read(SwisContext db, String Uri)
		{
			return Read<NodeCategories>(db, Uri);
		}

		public NodeCategories Read(SwisContext db)
		{
			// Reads by this.Uri, which must be set beforehand.
			return Read<NodeCategories>(db, this.Uri);
		}

		public static void Update(SwisContext db, NodeCategories entityToUpdate, String[] propertySet=null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, String[] propertySet=null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, NodeCategories entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		public static void BulkDelete(SwisContext db, NodeCategories[] entitiesToDelete)
		{
			// Forwards the whole array to SwisEntity.BulkDelete in one call.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}
