/*
 * Maps the "Orion.NetObjectTypes" entity onto a typed object with five string properties and a
 * nullable KeyPropertyIndex. No property is flagged Key=true. The constructor maps each property
 * name to an "Orion.NetObjectTypes" qualified name. Each setter sends its name and value to
 * SetValue before writing its backing field, so SetValue always sees the value before the getter
 * does. The static and instance Create, Read, Update and Delete methods forward to base helpers
 * with the entity name or this instance.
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
	/// Mapping of the "Orion.NetObjectTypes" entity.
	/// </summary>
	[Entity("Orion.NetObjectTypes")]
	public class NetObjectTypes : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		/// <summary>
		/// String fields default to null. KeyPropertyIndex is the only value-typed field, and it is
		/// Nullable so that it can be unset too.
		/// </summary>
		private String _EntityType;
		private String _KeyProperty;
		private Nullable<int> _KeyPropertyIndex;
		private String _Name;
		private String _NameProperty;
		private String _Prefix;
	
		public NetObjectTypes()
		{
			// The map has six entries, one for each declared property, all qualified under
			// "Orion.NetObjectTypes".
			propertyMapping = new global::System.Collections.Generic.Dictionary<global::System.String, global::System.String>
			{
				{"EntityType", "Orion.NetObjectTypes.EntityType"},
				{"KeyProperty", "Orion.NetObjectTypes.KeyProperty"},
				{"KeyPropertyIndex", "Orion.NetObjectTypes.KeyPropertyIndex"},
				{"Name", "Orion.NetObjectTypes.Name"},
				{"NameProperty", "Orion.NetObjectTypes.NameProperty"},
				{"Prefix", "Orion.NetObjectTypes.Prefix"}
			};
		}
			/// <summary>
			/// Gets or sets "EntityType" property.
			/// </summary>
			[Property("EntityType")]
			public String EntityType
			{
				get { return _EntityType; }
				set 
				{ 
					// The name passed to SetValue must match the Property attribute and the
					// mapping key for the value to line up.
					SetValue("EntityType", value);
					_EntityType = value;
				}
			}

			/// <summary>
			/// Gets or sets "KeyProperty" property.
			/// </summary>
			[Property("KeyProperty")]
			public String KeyProperty
			{
				get { return _KeyProperty; }
				set 
				{ 
					SetValue("KeyProperty", value);
					_KeyProperty = value;
				}
			}

			/// <summary>
			/// Gets or sets "KeyPropertyIndex" property.
			/// </summary>
			[Property("KeyPropertyIndex")]
			public Nullable<int> KeyPropertyIndex
			{
				// This getter returns null until the setter has run at least once.
				get { return _KeyPropertyIndex; }
				set 
				{ 
					SetValue("KeyPropertyIndex", value);
					_KeyPropertyIndex = value;
				}
			}

			/// <summary>
			/// Gets or sets "Name" property.
			/// </summary>
			[Property("Name")]
			public String Name
			{
				get { return _Name; }
				set 
				{ 
					SetValue("Name", value);
					_Name = value;
				}
			}

			/// <summary>
			/// Gets or sets "NameProperty" property.
			/// </summary>
			[Property("NameProperty")]
			public String NameProperty
			{
				get { return _NameProperty; }
				set 
				{ 
					SetValue("NameProperty", value);
					_NameProperty = value;
				}
			}

			/// <summary>
			/// Gets or sets "Prefix" property.
			/// </summary>
			[Property("Prefix")]
			public String Prefix
			{
				get { return _Prefix; }
				set 
				{ 
					SetValue("Prefix", value);
					_Prefix = value;
				}
			}

		public static NetObjectTypes Create(SwisContext db, NetObjectTypes entityToCreate)
		{
			// The entity name must equal the Entity attribute value, "Orion.NetObjectTypes".
			return Create(db, "Orion.NetObjectTypes", entityToCreate);
		}

		public NetObjectTypes Create(SwisContext db)
		{
			return Create<NetObjectTypes>(db, "Orion.NetObjectTypes", this);
		}

		public static NetObjectTypes Read(SwisContext db, String Uri)
		{
			return Read<NetObjectTypes>(db, Uri);
		}

		public NetObjectTypes Read(SwisContext db)
		{
			// Reads by this.Uri, so the Uri must be populated before this call is made.
			return Read<NetObjectTypes>(db, this.Uri);
		}

		public static void Update(SwisContext db, NetObjectTypes entityToUpdate, String[] propertySet=null)
		{
			// A null propertySet, the default, is passed through unchanged.
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, String[] propertySet=null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, NetObjectTypes entityToDelete)
		{
			// The static form takes the entity explicitly. The instance form below passes this.
			SwisEntity.Delete(db, entityToDelete);
		}

		public static void BulkDelete(SwisContext db, NetObjectTypes[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}
