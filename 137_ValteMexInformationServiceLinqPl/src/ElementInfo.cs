/*
 * Holds an "Orion.ElementInfo" record with a String ElementType and a Nullable int
 * MaxElementCount, and forwards create, read, update and delete to SwisEntity. Each setter calls
 * the inherited SetValue, then stores the value.
 */
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
  [Entity("Orion.ElementInfo")]
	public partial class ElementInfo: Entity, ISwisEntity
	{
		private String _ElementType;
		private Nullable<int> _MaxElementCount;
		public ElementInfo()
		{
			// Unlike the dependency classes, the mapped paths use the Orion.ElementInfo prefix,
			// not a dbo table. Example: MaxElementCount maps to Orion.ElementInfo.MaxElementCount.
			propertyMapping = new Dictionary<string, string>{
				{"ElementType","Orion.ElementInfo.ElementType"},{"MaxElementCount","Orion.ElementInfo.MaxElementCount"}}			;
		}
		/// <summary>
		/// No property in this class carries Key=true.
		/// </summary>
		[Property("ElementType")]
		public String ElementType
		{
			get
			{
				return _ElementType;
			}
			set
			{
				SetValue("ElementType", value);
				_ElementType = value;
			}
		}
		/// <summary>
		/// Nullable, so an unset count stays distinct from 0.
		/// </summary>
		[Property("MaxElementCount")]
		public Nullable<int> MaxElementCount
		{
			get
			{
				return _MaxElementCount;
			}
			set
			{
				SetValue("MaxElementCount", value);
				_MaxElementCount = value;
			}
		}
		public static ElementInfo Create(SwisContext db, ElementInfo entityToCreate)
		{
			return SwisEntity.Create(db,"Orion.ElementInfo", entityToCreate);
		}
		public ElementInfo Create(SwisContext db)
		{
			return SwisEntity.Create(db,"Orion.ElementInfo", this);
		}
		public static ElementInfo Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<ElementInfo>(db, Uri);
		}

		/// <summary>
		/// Uses the object's own Uri member, whereas the static overload's string parameter hides
		/// that member.
		/// </summary>
		public ElementInfo Read(SwisContext db)
		{
			return SwisEntity.Read<ElementInfo>(db, Uri);
		}

		public static void Update(SwisContext db, ElementInfo entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, ElementInfo entityToDelete)
		{
			SwisEntity.Delete(db,  entityToDelete);
		}

		public static void BulkDelete(SwisContext db, ElementInfo[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db,  entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}
