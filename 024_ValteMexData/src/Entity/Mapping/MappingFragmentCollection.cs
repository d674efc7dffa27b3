using System;
using System.Collections.Generic;
using System.Collections;
using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Entity.Mapping
{
	/// <summary>
	/// Provides a collection for <see cref="MappingFragment"/> instances.
	/// </summary>
	[Obsolete]
	public class MappingFragmentCollection : IEnumerable<MappingFragment>
	{

		private List<MappingFragment> _items;

		public int Count
		{
			get { return _items.Count; }
		}

		/// <summary>
		/// Gets an <see cref="MappingFragment"/> by index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns></returns>
		public MappingFragment this[int index]
		{
			get { return _items[index]; }
		}

		/// <summary>
		/// Gets an <see cref="MappingFragment"/> by the EDM name of the our entity.
		/// </summary>
		/// <param name="edmEntityName">Name of the edm entity.</param>
		/// <returns></returns>
		public MappingFragment this[string edmEntityName]
		{
			get { return GetMappingFragment(edmEntityName); }
		}

		/// <summary>
		/// Initializes a new empty instance of the <see cref="MappingFragmentCollection"/> class.
		/// </summary>
		public MappingFragmentCollection()
		{
			_items = new List<MappingFragment>();
		}
		
		/// <summary>
		/// Determines whether the specified entity set name is contained by the collection.
		/// </summary>
		/// <param name="entitySetName">Name of the entity set.</param>
		/// <returns>
		/// <c>true</c> if the specified entity set name contains entity; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(string entitySetName)
		{
			// Matching is on the storage entity type full name, ignoring case.
			MappingFragment fragment = GetMappingFragment(entitySetName);
			return fragment != null;
		}

		/// <summary>
		/// Tries to get a mapping fragment by the specified entity set name.
		/// </summary>
		/// <param name="entitySetName">Name of the entity set.</param>
		/// <param name="fragment">The fragment.</param>
		/// <returns></returns>
		public bool TryGetMappingFragment(string entitySetName, out MappingFragment fragment)
		{
			fragment = GetMappingFragment(entitySetName);
			return fragment != null;
		}

		private MappingFragment GetMappingFragment(string entitySetName)
		{
			MappingFragment mapping =
				_items.Find(delegate(MappingFragment frag)
                            { return String.Compare(frag.StorageEntityType.FullName, entitySetName, StringComparison.OrdinalIgnoreCase) == 0; });
			return mapping;
		}

		/// <summary>
		/// Adds the specified mapping fragment to the collection.
		/// </summary>
		/// <param name="fragment">The fragment.</param>
		public void Add(MappingFragment fragment)
		{
			// Add checks StorageEntityName while lookups compare StorageEntityType.FullName, so
			// both must hold the same name for duplicates to be caught.
			string entityName = fragment.StorageEntityName;
			if (Contains(entityName))
			{
				string msg = String.Format("A mapping to {0} already exists", fragment.StorageEntityName);
				throw new ArgumentException(msg);
			}
			_items.Add(fragment);
		}

		private void CheckStorageEntity(StorageElement type)
		{
		}
		
		/// <summary>
		/// Tries to find a fragment containing the entity mapping from the csdl property name to the ssdl column.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="mapping">The mapping.</param>
		/// <returns>True if the entity containes the property.</returns>
		public bool TryGetPropertyMapping(string propertyName, out PropertyMapping mapping)
		{
			mapping = null;
			// Fragments are searched in insertion order and the first fragment holding the
			// property wins.
			foreach (MappingFragment fragment in _items)
			{
				if (fragment.Mappings.TryGetValue(propertyName, out mapping))
				{
					return true;
				}
			}
			return false;
		}

		public IEnumerator<MappingFragment> GetEnumerator()
		{
			return _items.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
