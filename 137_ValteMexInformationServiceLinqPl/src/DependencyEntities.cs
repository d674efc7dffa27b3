/*
 * Represents an "Orion.DependencyEntities" record with a string EntityName key and two Nullable
 * bool flags, ValidChild and ValidParent. Each setter reports the value through the inherited
 * SetValue before storing it. The constructor maps each property to a dbo.DependencyEntities
 * column. The Create, Read, Update, Delete and BulkDelete members only forward the type string, a
 * Uri or the objects to SwisEntity.
 */
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
  [Entity("Orion.DependencyEntities")]
	public partial class DependencyEntities: Entity, ISwisEntity
	{
		private String _EntityName;
		private Nullable<bool> _ValidChild;
		private Nullable<bool> _ValidParent;
		public DependencyEntities()
		{
			// Three entries, one per property. Example: ValidChild maps to
			// dbo.DependencyEntities.ValidChild.
			propertyMapping = new Dictionary<string, string>{
				{"EntityName","dbo.DependencyEntities.EntityName"},{"ValidChild","dbo.DependencyEntities.ValidChild"},{"ValidParent","dbo.DependencyEntities.ValidParent"}}			;
		}
		/// <summary>
		/// The key here is a String rather than a number, so it is null, not 0, until assigned.
		/// </summary>
		[Property("EntityName", Key=true)]
		public String EntityName
		{
			get
			{
				return _EntityName;
			}
			set
			{
				SetValue("EntityName", value);
				_EntityName = value;
			}
		}
		[Property("ValidChild")]
		public Nullable<bool> ValidChild
		{
			get
			{
				return _ValidChild;
			}
			set
			{
				SetValue("ValidChild", value);
				_ValidChild = value;
			}
		}
		[Property("ValidParent")]
		public Nullable<bool> ValidParent
		{
			get
			{
				return _ValidParent;
			}
			set
			{
				SetValue("ValidParent", value);
				_ValidParent = value;
			}
		}
		public static DependencyEntities Create(SwisContext db, DependencyEntities entityToCreate)
		{
			return SwisEntity.Create(db,"Orion.DependencyEntities", entityToCreate);
		}
		public DependencyEntities Create(SwisContext db)
		{
			return SwisEntity.Create(db,"Orion.DependencyEntities", this);
		}
		public static DependencyEntities Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<DependencyEntities>(db, Uri);
		}

		/// <summary>
		/// Reads by this object's own Uri member, unlike the static form, whose string parameter
		/// hides that member.
		/// </summary>
		public DependencyEntities Read(SwisContext db)
		{
			return SwisEntity.Read<DependencyEntities>(db, Uri);
		}

		public static void Update(SwisContext db, DependencyEntities entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, DependencyEntities entityToDelete)
		{
			SwisEntity.Delete(db,  entityToDelete);
		}

		public static void BulkDelete(SwisContext db, DependencyEntities[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db,  entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}
