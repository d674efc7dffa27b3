/*
 * Maps the "Orion.MixedObjectType" entity onto a typed object with three properties: two nullable
 * ints and one string. Its constructor sets propertyMapping to an empty dictionary, so none of its
 * properties has a qualified-name entry. Each setter passes its name and value to SetValue and
 * then stores the value in its backing field. The CRUD methods forward to base helpers with the
 * entity name or this instance.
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
	/// Mapping of the "Orion.MixedObjectType" entity.
	/// </summary>
	[Entity("Orion.MixedObjectType")]
	public class MixedObjectType : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		private Nullable<int> _NetObjectID;
		private String _NetObjectType;
		private Nullable<int> _NetworkNode;
	
		public MixedObjectType()
		{
			// The initializer is deliberately empty, so lookups by property name in this map find
			// no entries for this type.
			propertyMapping = new global::System.Collections.Generic.Dictionary<global::System.String, global::System.String>
			{
			};
		}
			/// <summary>
			/// Gets or sets "NetObjectID" property.
			/// </summary>
			[Property("NetObjectID")]
			public Nullable<int> NetObjectID
			{
				get { return _NetObjectID; }
				set 
				{ 
					// The call to SetValue comes before the field assignment, the same order every
					// property in this class uses.
					SetValue("NetObjectID", value);
					_NetObjectID = value;
				}
			}

			/// <summary>
			/// Gets or sets "NetObjectType" property.
			/// </summary>
			[Property("NetObjectType")]
			public String NetObjectType
			{
				// NetObjectType is a reference string, so it stays null until set, unlike the
				// Nullable value types beside it.
				get { return _NetObjectType; }
				set 
				{ 
					SetValue("NetObjectType", value);
					_NetObjectType = value;
				}
			}

			/// <summary>
			/// Gets or sets "NetworkNode" property.
			/// </summary>
			[Property("NetworkNode")]
			public Nullable<int> NetworkNode
			{
				get { return _NetworkNode; }
				set 
				{ 
					SetValue("NetworkNode", value);
					_NetworkNode = value;
				}
			}

		/// <summary>
		/// Forwards to the base Create with the literal entity name.
		/// </summary>
		public static MixedObjectType Create(SwisContext db, MixedObjectType entityToCreate)
		{
			return Create(db, "Orion.MixedObjectType", entityToCreate);
		}

		public MixedObjectType Create(SwisContext db)
		{
			return Create<MixedObjectType>(db, "Orion.MixedObjectType", this);
		}

		public static MixedObjectType Read(SwisContext db, String Uri)
		{
			return Read<MixedObjectType>(db, Uri);
		}

		public MixedObjectType Read(SwisContext db)
		{
			// Reads by the instance's own Uri, which must already be set for the lookup to address
			// a record.
			return Read<MixedObjectType>(db, this.Uri);
		}

		public static void Update(SwisContext db, MixedObjectType entityToUpdate, String[] propertySet=null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, String[] propertySet=null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, MixedObjectType entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		public static void BulkDelete(SwisContext db, MixedObjectType[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}
