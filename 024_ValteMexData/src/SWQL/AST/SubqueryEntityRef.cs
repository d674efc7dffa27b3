using System;
using System.Collections.Generic;
using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.SWQL.AST
{
	/// <summary>
	/// This is an EntityRef implementation that encapsulates a reference to another EntityRef and the name assigned to it in the subquery. 
	/// For now it is an opaque wrapper, meaning that the subquery that it represents is not open for re-writing and the entire subquery is treated as a monolithic construct.
	/// This is aimed at enabling tables to be related in a 'join'-like sense - a set of tuples for a given table. 
	/// Unlike eager loading/ freight trains approach, where the end result should be delegated to the Data Access layer.
	/// </summary>
	internal class SubqueryEntityRef : EntityRef
	{
		private readonly EntityRef subqueryRootEntity;
		private readonly MultiDictionaryWrapper<string, PropertyRef> selectedProperties;
		private readonly IDictionary<string, PropertyRef> selectedComputedProperties;

		/// <summary>
		/// For a non-storage root, computed properties are merged into the selected set and
		/// ComputedPropertyRefs becomes an empty dictionary, so they are reachable only through the
		/// selected properties.
		/// </summary>
		public SubqueryEntityRef(string alias, EntityRef subqueryRootEntity, IDictionary<string, PropertyRef> selectedProperties, IDictionary<string, NavigationPropertyRef> selectedNavigationProperties)
		{
			this.subqueryRootEntity = subqueryRootEntity;
			this.SelectedNavigationPropertyRefs = selectedNavigationProperties;
			IDictionary<string, PropertyRef> selected = selectedProperties;
			Alias = alias;

			if (!this.subqueryRootEntity.IsStorage)
			{
				selected = new MultiDictionaryWrapper<string, PropertyRef>(selectedProperties, this.subqueryRootEntity.ComputedPropertyRefs);
				this.selectedComputedProperties = new Dictionary<string, PropertyRef>();
			}

			this.SelectedPropertyRefs = selected;	
			// The first dictionary is empty and ignores case; it is placed in front of the
			// selected properties in the wrapper behind PropertyRefs.
			var opaqueRoot = new Dictionary<string, PropertyRef>(StringComparer.OrdinalIgnoreCase);
			this.selectedProperties = new MultiDictionaryWrapper<string, PropertyRef>(opaqueRoot, selected);
		}

		internal override bool IsStorage { get { return subqueryRootEntity.IsStorage; } }

		public override string FullName { get { return subqueryRootEntity.FullName; } }

		public override EntityType Entity { get { return subqueryRootEntity.Entity; } }

		public override IEnumerable<EntityRef> Tables { get { return subqueryRootEntity.Tables; } }

		/// <summary>
		/// Column and table references must be built on the inner entity, so this wrapper refuses
		/// them.
		/// </summary>
		internal override PropertyRef MakeColumnRef(PropertyRef property, IProperty column, string fullName, string alias)
		{
			throw new InvalidOperationException("MakeColumnRef is supposed to be called directly on the inner entity referenced by this instance");
		}

		internal override EntityRef MakeTableEntityRef(IStorageElement table, string alias)
		{
			throw new InvalidOperationException("MakeTableEntityRef is supposed to be called directly on the inner entity referenced by this instance");
		}

		public override IDictionary<string, PropertyRef> PropertyRefs { get { return selectedProperties; } }

		/// <summary>
		/// A storage root leaves the field null, so its own computed properties are exposed
		/// unchanged.
		/// </summary>
		public override IDictionary<string, PropertyRef> ComputedPropertyRefs { get { return this.selectedComputedProperties ?? subqueryRootEntity.ComputedPropertyRefs; } }

		public override IEnumerable<PropertyRef> Columns { get { return subqueryRootEntity.Columns; } }

		public override IStorageElement Table { get { return subqueryRootEntity.Table; } }

		internal override IDictionary<string, NavigationPropertyRef> NavigationPropertyRefs
		{
			get
			{
				if (this.SelectedNavigationPropertyRefs == null)
				{
					// No need to wrap it any further.
					return subqueryRootEntity.NavigationPropertyRefs;
				}
				if (subqueryRootEntity.NavigationPropertyRefs == null)
				{ 
					// Just go with what has been selected.
					return this.SelectedNavigationPropertyRefs;
				}
				// Combine the availability of the entity and the limitations of the subquery.
				return new MultiDictionaryWrapper<string, NavigationPropertyRef>(subqueryRootEntity.NavigationPropertyRefs, SelectedNavigationPropertyRefs);
			}
		}

		internal IDictionary<string,NavigationPropertyRef> SelectedNavigationPropertyRefs { get; private set; }

		internal IDictionary<string, PropertyRef> SelectedPropertyRefs { get; private set; }

		/// <summary>
		/// Column, table and property lookups skip the subquery's selection and go straight to the
		/// root entity.
		/// </summary>
		internal override bool TryGetColumnRef(string alias, out PropertyRef columnRef)
		{
			return subqueryRootEntity.TryGetColumnRef(alias, out columnRef);
		}

		internal override bool TryGetTableEntityRef(string alias, out EntityRef tableRef)
		{
			return subqueryRootEntity.TryGetTableEntityRef(alias, out tableRef);
		}

		internal override bool TryGetReferencedProperty(Property property, out PropertyRef propertyRef)
		{
			return subqueryRootEntity.TryGetReferencedProperty(property, out propertyRef);
		}
	}
}
