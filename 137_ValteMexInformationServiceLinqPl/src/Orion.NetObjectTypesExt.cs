/*
 * Maps the "Orion.NetObjectTypesExt" entity. It has the same six properties as NetObjectTypes plus
 * a nullable short CanConvert. No property is flagged Key=true. The constructor maps each of the
 * seven property names to an "Orion.NetObjectTypesExt" qualified name. Every setter calls SetValue
 * with its name and value and then assigns the backing field. The static and instance CRUD methods
 * forward to base helpers, passing the entity name string or this instance.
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
	/// Mapping of the "Orion.NetObjectTypesExt" entity.
	/// </summary>
	[Entity("Orion.NetObjectTypesExt")]
	public class NetObjectTypesExt : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		/// <summary>
		/// CanConvert is a Nullable short, so it holds values from -32768 to 32767, or null when
		/// unset.
		/// </summary>
		private Nullable<short> _CanConvert;
		private String _EntityType;
		private String _KeyProperty;
		private Nullable<int> _KeyPropertyIndex;
		private String _Name;
		private String _NameProperty;
		private String _Prefix;
	
		public NetObjectTypesExt()
		{
			// The map has seven entries, one per property, all under "Orion.NetObjectTypesExt"
			// rather than the NetObjectTypes names.
			propertyMapping = new global::System.Collections.Generic.Dictionary<global::System.String, global::System.String>
			{
				{"CanConvert", "Orion.NetObjectTypesExt.CanConvert"},
				{"EntityType", "Orion.NetObjectTypesExt.EntityType"},
				{"KeyProperty", "Orion.NetObjectTypesExt.KeyProperty"},
				{"KeyPropertyIndex", "Orion.NetObjectTypesExt.KeyPropertyIndex"},
				{"Name", "Orion.NetObjectTypesExt.Name"},
				{"NameProperty", "Orion.NetObjectTypesExt.NameProperty"},
				{"Prefix", "Orion.NetObjectTypesExt.Prefix"}
			};
		}
			/// <summary>
			/// Gets or sets "CanConvert" property.
			/// </summary>
			[Property("CanConvert")]
			public Nullable<short> CanConvert
			{
				get { return _CanConvert; }
				set 
				{ 
					// SetValue is called before the field changes, so the two stay in step only
					// once SetValue returns normally.
					SetValue("CanConvert", value);
					_CanConvert = value;
				}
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

		public static NetObjectTypesExt Create(SwisContext db, NetObjectTypesExt entityToCreate)
		{
			// The name string passed here is "Orion.NetObjectTypesExt", matching this class's
			// Entity attribute.
			return Create(db, "Orion.NetObjectTypesExt", entityToCreate);
		}

		public NetObjectTypesExt Create(SwisContext db)
		{
			return Create<NetObjectTypesExt>(db, "Orion.NetObjectTypesExt", this);
		}

		public static NetObjectTypesExt Read(SwisContext db, String Uri)
		{
			return Read<NetObjectTypesExt>(db, Uri);
		}

		public NetObjectTypesExt Read(SwisContext db)
		{
			// The instance Read depends on this.Uri already being set.
			return Read<NetObjectTypesExt>(db, this.Uri);
		}

		public static void Update(SwisContext db, NetObjectTypesExt entityToUpdate, String[] propertySet=null)
		{
			// propertySet is forwarded untouched, and it defaults to null when omitted.
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, String[] propertySet=null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, NetObjectTypesExt entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		public static void BulkDelete(SwisContext db, NetObjectTypesExt[] entitiesToDelete)
		{
			// The entire array goes in one call to SwisEntity.BulkDelete.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			// Deletes the record addressed by this instance.
			SwisEntity.Delete(db, this);
		}
	}
}
