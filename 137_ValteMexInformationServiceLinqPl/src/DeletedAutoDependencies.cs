/*
 * Holds one record of the "Orion.DeletedAutoDependencies" entity as a typed object with sixteen
 * properties, each backed by a private field, plus static and instance wrappers that hand the
 * entity type string or the object to SwisEntity for create, read, update, delete and one named
 * verb. Every property setter passes the new value to the inherited SetValue under a name string,
 * then stores it. That same string also appears in the property's Property attribute and as a key
 * in propertyMapping, and all three copies match here. The constructor fills propertyMapping,
 * pairing each property name with a dbo.DeletedAutoDependencies column path.
 */
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
  [Entity("Orion.DeletedAutoDependencies")]
	public partial class DeletedAutoDependencies: Entity, ISwisEntity
	{
		/// <summary>
		/// Value-type fields are Nullable, so an unset flag or id stays distinct from false or 0,
		/// while the String and Uri fields stay null until assigned.
		/// </summary>
		private Nullable<bool> _AutoManaged;
		private Nullable<int> _Category;
		private String _ChildEntityType;
		private Nullable<int> _ChildNetObjectID;
		private Uri _ChildUri;
		private Nullable<int> _DependencyId;
		private String _Description;
		private Nullable<int> _EngineID;
		private Nullable<bool> _FoundAsAutoManaged;
		private Nullable<bool> _IncludeInStatusCalculation;
		private Nullable<DateTime> _LastUpdateUTC;
		private String _Name;
		private String _Owner;
		private String _ParentEntityType;
		private Nullable<int> _ParentNetObjectID;
		private Uri _ParentUri;
		public DeletedAutoDependencies()
		{
			// Each key is a property name exactly as written in its Property attribute, and each
			// value prefixes that name with dbo.DeletedAutoDependencies. Example: Category maps to
			// dbo.DeletedAutoDependencies.Category. The inherited field is assigned on every
			// construction, so each new instance starts with the same sixteen entries.
			propertyMapping = new Dictionary<string, string>{
				{"AutoManaged","dbo.DeletedAutoDependencies.AutoManaged"},{"Category","dbo.DeletedAutoDependencies.Category"},{"ChildEntityType","dbo.DeletedAutoDependencies.ChildEntityType"},{"ChildNetObjectID","dbo.DeletedAutoDependencies.ChildNetObjectID"},{"ChildUri","dbo.DeletedAutoDependencies.ChildUri"},{"DependencyId","dbo.DeletedAutoDependencies.DependencyId"},{"Description","dbo.DeletedAutoDependencies.Description"},{"EngineID","dbo.DeletedAutoDependencies.EngineID"},{"FoundAsAutoManaged","dbo.DeletedAutoDependencies.FoundAsAutoManaged"},{"IncludeInStatusCalculation","dbo.DeletedAutoDependencies.IncludeInStatusCalculation"},{"LastUpdateUTC","dbo.DeletedAutoDependencies.LastUpdateUTC"},{"Name","dbo.DeletedAutoDependencies.Name"},{"Owner","dbo.DeletedAutoDependencies.Owner"},{"ParentEntityType","dbo.DeletedAutoDependencies.ParentEntityType"},{"ParentNetObjectID","dbo.DeletedAutoDependencies.ParentNetObjectID"},{"ParentUri","dbo.DeletedAutoDependencies.ParentUri"}}			;
		}
		[Property("AutoManaged")]
		public Nullable<bool> AutoManaged
		{
			get
			{
				return _AutoManaged;
			}
			set
			{
				// SetValue runs before the field is written, so if it throws, the getter keeps
				// returning the previous value. Every setter below follows this order.
				SetValue("AutoManaged", value);
				_AutoManaged = value;
			}
		}
		[Property("Category")]
		public Nullable<int> Category
		{
			get
			{
				return _Category;
			}
			set
			{
				SetValue("Category", value);
				_Category = value;
			}
		}
		[Property("ChildEntityType")]
		public String ChildEntityType
		{
			get
			{
				return _ChildEntityType;
			}
			set
			{
				SetValue("ChildEntityType", value);
				_ChildEntityType = value;
			}
		}
		[Property("ChildNetObjectID")]
		public Nullable<int> ChildNetObjectID
		{
			get
			{
				return _ChildNetObjectID;
			}
			set
			{
				SetValue("ChildNetObjectID", value);
				_ChildNetObjectID = value;
			}
		}
		[Property("ChildUri")]
		public Uri ChildUri
		{
			get
			{
				return _ChildUri;
			}
			set
			{
				SetValue("ChildUri", value);
				_ChildUri = value;
			}
		}
		/// <summary>
		/// Key=true marks DependencyId as the only key property here, yet it is Nullable, so a
		/// freshly constructed object carries no key until one is assigned.
		/// </summary>
		[Property("DependencyId", Key=true)]
		public Nullable<int> DependencyId
		{
			get
			{
				return _DependencyId;
			}
			set
			{
				SetValue("DependencyId", value);
				_DependencyId = value;
			}
		}
		[Property("Description")]
		public String Description
		{
			get
			{
				return _Description;
			}
			set
			{
				SetValue("Description", value);
				_Description = value;
			}
		}
		[Property("EngineID")]
		public Nullable<int> EngineID
		{
			get
			{
				return _EngineID;
			}
			set
			{
				SetValue("EngineID", value);
				_EngineID = value;
			}
		}
		[Property("FoundAsAutoManaged")]
		public Nullable<bool> FoundAsAutoManaged
		{
			get
			{
				return _FoundAsAutoManaged;
			}
			set
			{
				SetValue("FoundAsAutoManaged", value);
				_FoundAsAutoManaged = value;
			}
		}
		[Property("IncludeInStatusCalculation")]
		public Nullable<bool> IncludeInStatusCalculation
		{
			get
			{
				return _IncludeInStatusCalculation;
			}
			set
			{
				SetValue("IncludeInStatusCalculation", value);
				_IncludeInStatusCalculation = value;
			}
		}
		[Property("LastUpdateUTC")]
		public Nullable<DateTime> LastUpdateUTC
		{
			get
			{
				return _LastUpdateUTC;
			}
			set
			{
				SetValue("LastUpdateUTC", value);
				_LastUpdateUTC = value;
			}
		}
		[Property("Name")]
		public String Name
		{
			get
			{
				return _Name;
			}
			set
			{
				SetValue("Name", value);
				_Name = value;
			}
		}
		[Property("Owner")]
		public String Owner
		{
			get
			{
				return _Owner;
			}
			set
			{
				SetValue("Owner", value);
				_Owner = value;
			}
		}
		[Property("ParentEntityType")]
		public String ParentEntityType
		{
			get
			{
				return _ParentEntityType;
			}
			set
			{
				SetValue("ParentEntityType", value);
				_ParentEntityType = value;
			}
		}
		[Property("ParentNetObjectID")]
		public Nullable<int> ParentNetObjectID
		{
			get
			{
				return _ParentNetObjectID;
			}
			set
			{
				SetValue("ParentNetObjectID", value);
				_ParentNetObjectID = value;
			}
		}
		[Property("ParentUri")]
		public Uri ParentUri
		{
			get
			{
				return _ParentUri;
			}
			set
			{
				SetValue("ParentUri", value);
				_ParentUri = value;
			}
		}
		/// <summary>
		/// The params array reaches SwisEntity.Invoke unchanged, together with the entity type
		/// string and the verb name, and the verb's result comes back typed as T.
		/// </summary>
		public static T RemoveIgnoredAutoDependencies<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.DeletedAutoDependencies", "RemoveIgnoredAutoDependencies", parameters);
		}
		/// <summary>
		/// This overload fixes T to object and discards the result, for callers that want only the
		/// call's effect.
		/// </summary>
		public static void RemoveIgnoredAutoDependencies(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.DeletedAutoDependencies", "RemoveIgnoredAutoDependencies", parameters);
		}
		/// <summary>
		/// Both Create forms pass the same entity type string. The instance form sends this object,
		/// and each returns whatever SwisEntity.Create returns.
		/// </summary>
		public static DeletedAutoDependencies Create(SwisContext db, DeletedAutoDependencies entityToCreate)
		{
			return SwisEntity.Create(db,"Orion.DeletedAutoDependencies", entityToCreate);
		}
		public DeletedAutoDependencies Create(SwisContext db)
		{
			return SwisEntity.Create(db,"Orion.DeletedAutoDependencies", this);
		}
		/// <summary>
		/// The string parameter named Uri hides the member of the same name, so this static form
		/// reads whatever the argument names.
		/// </summary>
		public static DeletedAutoDependencies Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<DeletedAutoDependencies>(db, Uri);
		}

		/// <summary>
		/// The instance form takes no address argument and passes this object's own Uri member
		/// instead.
		/// </summary>
		public DeletedAutoDependencies Read(SwisContext db)
		{
			return SwisEntity.Read<DeletedAutoDependencies>(db, Uri);
		}

		/// <summary>
		/// propertySet defaults to null and is forwarded unchanged, null included, in both Update
		/// overloads.
		/// </summary>
		public static void Update(SwisContext db, DeletedAutoDependencies entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, DeletedAutoDependencies entityToDelete)
		{
			SwisEntity.Delete(db,  entityToDelete);
		}

		/// <summary>
		/// BulkDelete hands the whole array to SwisEntity in one call rather than calling Delete
		/// once per element.
		/// </summary>
		public static void BulkDelete(SwisContext db, DeletedAutoDependencies[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db,  entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}
