/*
 * Wraps an "Orion.EnabledFeatures" record that has a single String FeatureName, mapped to
 * Orion.EnabledFeatures.FeatureName. The static and instance members forward to SwisEntity for
 * create, read, update, delete and bulk delete.
 */
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
  [Entity("Orion.EnabledFeatures")]
	public partial class EnabledFeatures: Entity, ISwisEntity
	{
		private String _FeatureName;
		public EnabledFeatures()
		{
			propertyMapping = new Dictionary<string, string>{
				{"FeatureName","Orion.EnabledFeatures.FeatureName"}}			;
		}
		/// <summary>
		/// FeatureName is not marked Key=true, so this class declares no key property.
		/// </summary>
		[Property("FeatureName")]
		public String FeatureName
		{
			get
			{
				return _FeatureName;
			}
			set
			{
				// SetValue runs before the assignment, so if it throws, FeatureName keeps its old
				// value.
				SetValue("FeatureName", value);
				_FeatureName = value;
			}
		}
		public static EnabledFeatures Create(SwisContext db, EnabledFeatures entityToCreate)
		{
			return SwisEntity.Create(db,"Orion.EnabledFeatures", entityToCreate);
		}
		public EnabledFeatures Create(SwisContext db)
		{
			return SwisEntity.Create(db,"Orion.EnabledFeatures", this);
		}
		public static EnabledFeatures Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<EnabledFeatures>(db, Uri);
		}

		public EnabledFeatures Read(SwisContext db)
		{
			return SwisEntity.Read<EnabledFeatures>(db, Uri);
		}

		/// <summary>
		/// A null propertySet, the default, reaches SwisEntity.Update unchanged.
		/// </summary>
		public static void Update(SwisContext db, EnabledFeatures entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, EnabledFeatures entityToDelete)
		{
			SwisEntity.Delete(db,  entityToDelete);
		}

		public static void BulkDelete(SwisContext db, EnabledFeatures[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db,  entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}
