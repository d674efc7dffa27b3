/*
 * Describes one entity occurrence in a query, in one of two modes fixed at construction. A
 * conceptual ref wraps a schema EntityType and tracks its property, computed-property and
 * navigation-property refs, along with the storage tables it maps to. A storage ref wraps a
 * storage element under an alias and tracks its column refs. Most members are valid in only one
 * mode and throw InvalidOperationException in the other. A conceptual ref creates its table refs
 * through MakeTableEntityRef, and a storage ref creates its column refs through MakeColumnRef.
 * Every lookup dictionary ignores case, so aliases that differ only by case collide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.SWQL.AST
{
	internal class EntityRef : IConceptualEntityReference, IStorageEntityReference
	{
		/// <summary>
		/// Changeable through Alias; for a conceptual ref it starts as the entity's Name.
		/// </summary>
		private string alias;

		/// <summary>
		/// Set by the constructor and never changed afterwards; the parameterless constructor
		/// leaves it false with neither entity nor table set.
		/// </summary>
		private readonly bool isStorage;

		private readonly EntityType entity;
		private IStorageElement table;

		/// <summary>
		/// Conceptual mode: property refs keyed by name and filled through the PropertyRefs
		/// dictionary.
		/// </summary>
		private Dictionary<string, PropertyRef> properties = new Dictionary<string, PropertyRef>(StringComparer.OrdinalIgnoreCase);

		private Dictionary<string, PropertyRef> computedProperties = new Dictionary<string, PropertyRef>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Conceptual mode: storage table refs keyed by alias and added by MakeTableEntityRef.
		/// </summary>
		private Dictionary<string, EntityRef> tables = new Dictionary<string, EntityRef>(StringComparer.OrdinalIgnoreCase);

		private Dictionary<string, NavigationPropertyRef> navigationPropertyRefs = new Dictionary<string, NavigationPropertyRef>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Storage mode: column refs keyed by alias and added by MakeColumnRef.
		/// </summary>
		private Dictionary<string, PropertyRef> columns = new Dictionary<string, PropertyRef>(StringComparer.OrdinalIgnoreCase);

		public EntityRef()
		{
		}

		public EntityRef(IStorageElement table, string alias)
		{
			if (table == null)
				throw new ArgumentNullException("table");
			if (alias == null)
				throw new ArgumentNullException("alias");
			// An empty alias is refused as well as null, since the alias becomes the key in the
			// owner's table dictionary.
			if (alias.Length == 0)
				throw new ArgumentException("alias is empty", "alias");

			this.table = table;
			this.alias = alias;
			isStorage = true;
		}

		/// <summary>
		/// The cast throws InvalidCastException when the interface is implemented by anything other
		/// than EntityType.
		/// </summary>
		public EntityRef(IEntityType entity) : this((EntityType)entity)
		{
		}

		public EntityRef(EntityType entity)
		{
			if (entity == null)
				throw new ArgumentNullException("entity");

			this.entity = entity;
			alias = entity.Name;
			isStorage = false;
		}

		IEntityType IConceptualEntityReference.Entity => this.Entity;

		public virtual EntityType Entity
		{
			get
			{
				if (IsStorage)
				{
					throw new InvalidOperationException("Not valid on a storage entity");
				}
				return entity;
			}
		}

		public virtual IEnumerable<EntityRef> Tables
		{
			get
			{
				if (IsStorage)
				{
					throw new InvalidOperationException("Not valid on a storage entity");
				}
				return tables.Values;
			}
		}

		public virtual IDictionary<string, PropertyRef> PropertyRefs
		{
			get
			{
				if (IsStorage)
				{
					throw new InvalidOperationException("Not valid on a storage entity");
				}
				return properties;
			}
		}

		public virtual IDictionary<string, PropertyRef> ComputedPropertyRefs
		{
			get
			{
				if (IsStorage)
				{
					throw new InvalidOperationException("Not valid on a storage entity");
				}
				return computedProperties;
			}
		}

		internal virtual IDictionary<string, NavigationPropertyRef> NavigationPropertyRefs
		{
			get
			{
				if (IsStorage)
				{
					throw new InvalidOperationException("Not valid on a storage entity");
				}
				return navigationPropertyRefs;
			}
		}

		public virtual IStorageElement Table
		{
			get
			{
				if (!IsStorage)
				{
					throw new InvalidOperationException("Not valid on a conceptual entity");
				}
				return table;
			}
		}

		public virtual IEnumerable<PropertyRef> Columns
		{
			get
			{
				if (!IsStorage)
				{
					throw new InvalidOperationException("Use the PropertyRefs property");
				}
				return columns.Values;
			}
		}

		internal virtual bool IsStorage => isStorage;

		public virtual string Alias
		{
			get
			{
				return alias;
			}
			set
			{
				alias = value;
			}
		}

		public virtual string FullName
		{
			get
			{
				if (!IsStorage)
				{
					// A conceptual ref reports the entity's FullName, and a storage ref reports
					// the table's Identity.
					return entity.FullName;
				}
				return table.Identity;
			}
		}
		/// <summary>
		/// Assigned only internally, and null until it is set.
		/// </summary>
		public IList<IParameterValueExpression> Arguments
		{
			get;
			internal set;
		}
		IEnumerable<IParameterValueExpression> IEntityReference.Arguments => Arguments;

		public IEnumerable<IProperty> GetPropertySet()
		{
			var properties = new HashSet<IProperty>();
			// Collects the distinct underlying properties from whichever dictionary the mode uses,
			// leaving out computed properties; several refs to one property collapse into one
			// entry in the HashSet.
			foreach (var property in IsStorage ? columns.Values : this.properties.Values)
			{
				properties.Add(property.Property);
			}
			return properties;
		}

		internal virtual bool TryGetReferencedProperty(Property property, out PropertyRef propertyRef)
		{
			if (property == null)
			{
				throw new ArgumentNullException("property");
			}
			if (IsStorage)
			{
				throw new InvalidOperationException("Invalid on a storage entity ref");
			}
			// A linear scan is needed because the dictionary is keyed by name, not by identity;
			// identities are compared ignoring case, and the first match wins.
			foreach (KeyValuePair<string, PropertyRef> item in this.properties)
			{
				if (string.Equals(item.Value.Property.Identity, property.Identity, StringComparison.OrdinalIgnoreCase))
				{
					propertyRef = item.Value;
					return true;
				}
			}
			propertyRef = null;
			return false;
		}

		internal virtual bool TryGetTableEntityRef(string alias, out EntityRef tableRef)
		{
			if (alias == null)
			{
				throw new ArgumentNullException("alias");
			}
			if (IsStorage)
			{
				throw new InvalidOperationException("Invalid on a storage entity ref");
			}
			return tables.TryGetValue(alias, out tableRef);
		}

		internal virtual EntityRef MakeTableEntityRef(IStorageElement table, string alias)
		{
			if (table == null)
			{
				throw new ArgumentNullException("tableRef");
			}
			if (alias == null)
			{
				throw new ArgumentNullException("alias");
			}
			if (IsStorage)
			{
				throw new InvalidOperationException("Invalid on a storage entity ref");
			}
			EntityRef entityRef = new EntityRef(table, alias);
			// Dictionary.Add throws ArgumentException when the alias is already present, ignoring
			// case, so each table alias can be used only once per entity.
			tables.Add(alias, entityRef);
			return entityRef;
		}

		internal string MakeFullName(string propertyName)
		{
			if (!IsStorage)
			{
				throw new InvalidOperationException("Invalid on a conceptual entity ref");
			}
			return MakeFullName(table, propertyName);
		}

		internal static string MakeFullName(IStorageElement table, string propertyName)
		{
			// For example, table identity T and property name P give T.P.
			return table.Identity + "." + propertyName;
		}

		internal virtual bool TryGetColumnRef(string alias, out PropertyRef columnRef)
		{
			if (alias == null)
			{
				throw new ArgumentNullException("alias");
			}
			if (!IsStorage)
			{
				throw new InvalidOperationException("Invalid on a conceptual entity ref");
			}
			return columns.TryGetValue(alias, out columnRef);
		}

		internal virtual PropertyRef MakeColumnRef(PropertyRef property, IProperty column, string fullName, string alias)
		{
			if (property == null)
			{
				throw new ArgumentNullException("property");
			}
			if (column == null)
			{
				throw new ArgumentNullException("column");
			}
			if (fullName == null)
			{
				throw new ArgumentNullException("fullName");
			}
			if (alias == null)
			{
				throw new ArgumentNullException("alias");
			}
			if (!IsStorage)
			{
				throw new InvalidOperationException("Invalid on a non storage entity ref");
			}
			// The new column ref keeps this table ref, the conceptual property ref and the storage
			// column.
			StoragePropertyRef storagePropertyRef = new StoragePropertyRef(this, property, column, fullName, alias);
			// The same duplicate rule as for tables applies: a second column with an equal alias
			// throws.
			columns.Add(alias, storagePropertyRef);
			return storagePropertyRef;
		}

		string IEntityReference.Alias => alias;

		string IEntityReference.FullName => FullName;

		/// <summary>
		/// Builds a new list on every call, from the columns in storage mode or from the property
		/// refs in conceptual mode.
		/// </summary>
		IEnumerable<IPropertyReference> IEntityReference.Properties => IsStorage ? Columns.Select(propertyRef => propertyRef as IPropertyReference).ToList() : PropertyRefs.Values.Select(p => p as IPropertyReference).ToList();

        IStorageElement IStorageEntityReference.Table => Table;

        public override string ToString()
		{
			return GetType().Name + ": " + FullName;
		}
    }
}
