/*
 * Maps the "Orion.Dependencies" entity onto a typed object whose sixteen property names and types
 * are the same as those in DeletedAutoDependencies. Only the entity type string, the verb name and
 * the dbo.Dependencies column prefix differ. Each setter first reports the value through the
 * inherited SetValue, then stores it in its private field. The static and instance members forward
 * to SwisEntity. Create passes the fixed type string, Read passes a Uri, and Update, Delete and
 * BulkDelete pass the objects themselves.
 */
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
  [Entity("Orion.Dependencies")]
	public partial class Dependencies: Entity, ISwisEntity
	{
		/// <summary>
		/// Flags and ids are Nullable so that an unassigned value stays distinct from false or 0,
		/// while text and Uri fields start as null.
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
		public Dependencies()
		{
			// Keys repeat the names used in the Property attributes and in the SetValue calls, and
			// values point at dbo.Dependencies columns. Example: ParentUri maps to
			// dbo.Dependencies.ParentUri. A rename has to change all three places to keep them
			// matching.
			propertyMapping = new Dictionary<string, string>{
				{"AutoManaged","dbo.Dependencies.AutoManaged"},{"Category","dbo.Dependencies.Category"},{"ChildEntityType","dbo.Dependencies.ChildEntityType"},{"ChildNetObjectID","dbo.Dependencies.ChildNetObjectID"},{"ChildUri","dbo.Dependencies.ChildUri"},{"DependencyId","dbo.Dependencies.DependencyId"},{"Description","dbo.Dependencies.Description"},{"EngineID","dbo.Dependencies.EngineID"},{"FoundAsAutoManaged","dbo.Dependencies.FoundAsAutoManaged"},{"IncludeInStatusCalculation","dbo.Dependencies.IncludeInStatusCalculation"},{"LastUpdateUTC","dbo.Dependencies.LastUpdateUTC"},{"Name","dbo.Dependencies.Name"},{"Owner","dbo.Dependencies.Owner"},{"ParentEntityType","dbo.Dependencies.ParentEntityType"},{"ParentNetObjectID","dbo.Dependencies.ParentNetObjectID"},{"ParentUri","dbo.Dependencies.ParentUri"}}			;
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
				// Because SetValue is called before the assignment, an exception there leaves the
				// stored field unchanged.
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
		/// DependencyId is the only property flagged Key=true. It is Nullable, so the key is absent
		/// until it is set.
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
		/// The generic form returns the verb's result as T. The params array, with no parameters
		/// meaning an empty array, goes to SwisEntity.Invoke as given.
		/// </summary>
		public static T RemoveDependencies<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Dependencies", "RemoveDependencies", parameters);
		}
		/// <summary>
		/// The void form calls the same verb with T fixed to object and drops the result.
		/// </summary>
		public static void RemoveDependencies(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Dependencies", "RemoveDependencies", parameters);
		}
		public static Dependencies Create(SwisContext db, Dependencies entityToCreate)
		{
			return SwisEntity.Create(db,"Orion.Dependencies", entityToCreate);
		}
		/// <summary>
		/// The instance Create sends this object under the fixed entity type string and returns
		/// SwisEntity.Create's result.
		/// </summary>
		public Dependencies Create(SwisContext db)
		{
			return SwisEntity.Create(db,"Orion.Dependencies", this);
		}
		/// <summary>
		/// Here the Uri argument hides the member of that name, whereas the instance overload below
		/// reads by the object's own Uri member.
		/// </summary>
		public static Dependencies Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<Dependencies>(db, Uri);
		}

		public Dependencies Read(SwisContext db)
		{
			return SwisEntity.Read<Dependencies>(db, Uri);
		}

		/// <summary>
		/// A null propertySet, the default, is passed through to SwisEntity.Update without change.
		/// </summary>
		public static void Update(SwisContext db, Dependencies entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, Dependencies entityToDelete)
		{
			SwisEntity.Delete(db,  entityToDelete);
		}

		/// <summary>
		/// The array goes to SwisEntity.BulkDelete in a single call.
		/// </summary>
		public static void BulkDelete(SwisContext db, Dependencies[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db,  entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}
