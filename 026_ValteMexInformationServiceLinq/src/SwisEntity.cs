/*
 * Tracks property changes on entity objects and sends create, read, update, delete and bulk delete
 * requests through the provider's proxy. Entity setters call SetValue, which records each new
 * value and, for properties that share a storage name in propertyMapping, marks the one just set
 * as hit and its siblings as not hit. Create and Update first strip values that have no mapping,
 * then ProcessPropertiesMappedToTheSameStorage drops sibling values that were not the latest set,
 * so each shared storage field receives one value. Every static operation needs the context's
 * provider to be a SwisQueryProvider and otherwise throws ArgumentException. After Create, key
 * properties are parsed back out of the returned Uri.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using ValteMex.InformationService.Linq.Helpers;

namespace ValteMex.InformationService.Linq
{
	/// <summary>
	/// Base class for all SWIS entity (used for update purpose)
	/// </summary>
	public class SwisEntity
	{
		/// <summary>
		/// Held by SetValue so that concurrent setters on one entity update updatedProperties and
		/// updatedPropertiesHits together.
		/// </summary>
		private readonly object lockObject = new object();

		//used for update operation, contains changed proeprties with changed values (set in setters of properties in entities classes ex. _entities.Book.First().Code = 'ABC';)
		protected Dictionary<string, object> updatedProperties = new Dictionary<string, object>();

		//used in update operation to identify changes in the property which will require to update also other properties on the same table 
		//ex. we change _entities.Webclient.First().Title = 'ABC'; it will cause that we require to change also Name property because Name is unique - it is exacly the same field - changing title will require changing name also
		protected Dictionary<string, bool> updatedPropertiesHits = new Dictionary<string, bool>();

		//used for update operation, contains the list of properties from _additionalDetails[propertyName] = value; 
		protected Dictionary<string, string> propertyMapping = new Dictionary<string, string>();

		protected void SetValue(string property, object value)
		{
			lock (lockObject)
			{
				updatedProperties[property] = value;
				// Example: propertyMapping {Title→"Name", Name→"Name", Code→"Code"} and
				// SetValue("Title", "ABC") selects Title and Name, so Title's hit becomes true and
				// Name's false. When the property is absent from propertyMapping, the where clause
				// is false for every entry, so no hits change, but the value is still stored
				// above.
				var affectedParams = from p in propertyMapping
									 where propertyMapping.ContainsKey(property) && p.Value == propertyMapping[property]
									 select p.Key;
				foreach (var p in affectedParams)
				{
					if (p.Equals(property))
					{
						updatedPropertiesHits[p] = true;
					}
					else 
					{
						updatedPropertiesHits[p] = false;
					}
				}
			}
		}

		/// <summary>
		/// Passes the method name and arguments straight to the proxy and returns its result as T;
		/// parameters is not checked here.
		/// </summary>
		protected static T Invoke<T>(SwisContext db, string entityName, string method, object[] parameters)
		{
			if (entityName == null)
			{
				throw new ArgumentNullException("entityName");
			}

			if (method == null)
			{
				throw new ArgumentNullException("method");
			}

			var provider = db.Provider as SwisQueryProvider;
			if (provider == null)
			{
				throw new ArgumentException("Provider is not type of SwisQueryProvider");
			}

			return provider.Proxy.Invoke<T>(entityName, method, parameters);
		}

		protected static T Create<T>(SwisContext db, string entityName, T entityToCreate) 
			where T : SwisEntity,ISwisEntity
		{
			if (entityName == null)
			{
				throw new ArgumentNullException("entityName");
			}

			if (entityToCreate == null)
			{
				throw new ArgumentNullException("entityToCreate");
			}

			var provider = db.Provider as SwisQueryProvider;
			if (provider == null)
			{
				throw new ArgumentException("Provider is not type of SwisQueryProvider");
			}

			// The order matters: unmapped keys go first, then same-storage conflicts are resolved
			// on what remains, and only then is the request sent.
			RemovePropertiesWhichHasNoMapping(entityToCreate);
			ProcessPropertiesMappedToTheSameStorage(entityToCreate.updatedProperties, entityToCreate.updatedPropertiesHits, entityToCreate.propertyMapping);

			// Uri must be assigned before FillKeyPropertiesFromUri, which reads it to recover the
			// key values.
			entityToCreate.Uri = provider.Proxy.Create(entityName, entityToCreate.updatedProperties);
			FillKeyPropertiesFromUri(entityToCreate, provider.Proxy.Settings.StorageCulture);
			return entityToCreate;
		}

		/// <summary>
		/// Keys are collected first and removed afterwards, because removing from a Dictionary
		/// while enumerating its Keys throws InvalidOperationException. This changes the entity's
		/// own tracking dictionary.
		/// </summary>
		private static void RemovePropertiesWhichHasNoMapping<T>(T entityToCreate)
			where T : SwisEntity
		{
			var propertiesToRemove = new List<string>();
			foreach (string key in entityToCreate.updatedProperties.Keys)
			{
				if (!entityToCreate.propertyMapping.ContainsKey(key))
				{
					propertiesToRemove.Add(key);
				}
			}

			foreach (var key in propertiesToRemove)
			{
				entityToCreate.updatedProperties.Remove(key);
			}
		}

		private static void FillKeyPropertiesFromUri<T>(T entityToCreate, System.Globalization.CultureInfo culture)
			where T : SwisEntity, ISwisEntity
		{
			// With no Uri, the key properties are left as they are.
			if (string.IsNullOrEmpty(entityToCreate.Uri)) return;

			var entityType = typeof(T);
			var properties = entityType.GetProperties();

			//Only primitive types!
			var propertiesFromUri = (from p in properties
			                         let attribute = PropertyAttribute.Get(entityType, p.Name)
			                         where attribute != null && attribute.Key
			                         select new KeyValuePair<PropertyInfo, PropertyAttribute>(p, attribute)).ToList();
			foreach (var pair in propertiesFromUri)
			{
				// Captures the text after "PropertyName=" up to the next '/' or ','. The loop
				// keeps the last occurrence, so in "A/NodeID=3/B/NodeID=7" with PropertyName
				// NodeID the value taken is "7".
				var regex = new Regex(string.Format("{0}=([^/,]*)", pair.Value.PropertyName));
				var match = regex.Match(entityToCreate.Uri);
				var lastMatch = match;
				while (match.Success)
				{
					lastMatch = match;
					match = match.NextMatch();
				}
				if (lastMatch.Success)
				{
					if (lastMatch.Groups.Count > 1)
					{
						// The captured text is converted to the property's type using the storage
						// culture before it is assigned through reflection.
						pair.Key.SetValue(entityToCreate, ValueConvertor.ChangeType(pair.Key.PropertyType, lastMatch.Groups[1].Value, culture), null);
					}
				}
			}
		}

		protected static T Read<T>(SwisContext db, string Uri)
		{
			if (Uri == null)
			{
				throw new ArgumentNullException("Uri");
			}

			var provider = db.Provider as SwisQueryProvider;
			if (provider == null)
			{
				throw new ArgumentException("Provider is not type of SwisQueryProvider");
			}

			var data = provider.Proxy.Read(Uri);
			// A null or empty dictionary yields default(T), which is null for entity classes.
			if (data == null || !data.Any())
			{
				return default(T);
			}

			return SwisEntityHelper.ConvertDictionaryToEntity<T>(data);
		}

		protected static void Update(SwisContext db, object entityToUpdate, string[] propertySet = null)
		{
			if (entityToUpdate == null)
			{
				throw new ArgumentNullException("entityToUpdate");
			}

			var provider = db.Provider as SwisQueryProvider;
			if (provider == null)
			{
				throw new ArgumentException("Provider is not type of SwisQueryProvider");
			}

			var entity = (SwisEntity)entityToUpdate;
			var swisEntity = (ISwisEntity)entityToUpdate;

			if (swisEntity.Uri == null)
			{
				throw new ArgumentNullException("Uri");
			}

			IDictionary<string, object> updatedProperties;

			// With an explicit propertySet, the whole entity is read by reflection and filtered to
			// those names, so change tracking decides nothing here. Without one, only values
			// recorded by SetValue are sent.
			if (propertySet != null) 
			{
				updatedProperties = SwisEntityHelper.ConvertEntityToDictionary(entityToUpdate);
				updatedProperties = updatedProperties.Where(p => propertySet.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);
			}
			else 
			{
				updatedProperties = new Dictionary<string, object>();
				RemovePropertiesWhichHasNoMapping(entity);

				foreach (var key in entity.updatedProperties.Keys)
				{
					var attribute = PropertyAttribute.Get(entityToUpdate.GetType(), key);
					// Key, read-only, ignored and navigation properties are never sent, even when
					// they were set.
					if (attribute != null && !attribute.Ignore && !attribute.Key && !attribute.ReadOnly && !attribute.NavigationProperty)
					{
						updatedProperties.Add(key, entity.updatedProperties[key]);
					}

					// this is probably a property for creating unmapped parameters
					if (attribute == null)
					{
						updatedProperties.Add(key, entity.updatedProperties[key]);
					}
				}
			}

			// Runs in both modes. In propertySet mode the hits still come from earlier setter
			// calls.
			ProcessPropertiesMappedToTheSameStorage(updatedProperties, entity.updatedPropertiesHits, entity.propertyMapping);

			provider.Proxy.Update(swisEntity.Uri, updatedProperties);
		}

		/// <summary>
		/// Example: mapping Title→"Name" and Name→"Name", update holds both Title and Name, and
		/// hits are Title=true and Name=false, so Name is removed and Title's value is sent. When
		/// only one property of a group is present, nothing is removed. A present property with no
		/// hit entry is also kept.
		/// </summary>
		private static void ProcessPropertiesMappedToTheSameStorage(IDictionary<string, object> updateProperties, IDictionary<string, bool> updatePropertiesHits, IDictionary<string, string> propertyMapping)
		{
			var affectedTables = (from p in propertyMapping
								  group p by p.Value into g
								  select new { StorageName = g.Key, Properties = g.ToList() } into p
								  where p.Properties.Count > 1
								  select p);

			foreach (var prop in affectedTables)
			{
				var propertiesWithTheSameStorage = new List<string>();
				foreach (var p in prop.Properties)
				{
					if (updateProperties.ContainsKey(p.Key))
					{
						propertiesWithTheSameStorage.Add(p.Key);
					}
				}

				if (propertiesWithTheSameStorage.Count > 1)
				{
					var propertiesToRemove = (from p in updatePropertiesHits
											  where propertiesWithTheSameStorage.Contains(p.Key)
											  where !p.Value
											  select p.Key).ToList();
					foreach (var p in propertiesToRemove)
					{
						updateProperties.Remove(p);
					}
				}
			}
		}

		protected static void Delete(SwisContext db, object entityToDelete)
		{
			if (entityToDelete == null)
			{
				throw new ArgumentNullException("entityToDelete");
			}

			var provider = db.Provider as SwisQueryProvider;
			if (provider == null)
			{
				throw new ArgumentException("Provider is not type of SwisQueryProvider");
			}

			var entity = entityToDelete as ISwisEntity;
			if (string.IsNullOrEmpty(entity.Uri))
			{
				throw new ArgumentNullException("Uri");
			}

			provider.Proxy.Delete(entity.Uri);
		}

		protected static void BulkDelete(SwisContext db, object[] entitiesToDelete)
		{
			if (entitiesToDelete == null)
			{
				throw new ArgumentNullException("entitiesToDelete");
			}

			var provider = db.Provider as SwisQueryProvider;
			if (provider == null)
			{
				throw new ArgumentException("Provider is not type of SwisQueryProvider");
			}

			// Cast throws InvalidCastException for an element that is not an ISwisEntity. Every
			// Uri is checked before any request, so either all Uris go out in one BulkDelete call
			// or none do.
			var entities = ((IEnumerable)entitiesToDelete).Cast<ISwisEntity>().ToArray();
			if (entities.Any(p => string.IsNullOrEmpty(p.Uri)))
			{
				throw new Exception("Entities can't be deleted because some of them hasn't filled Uri property");
			}

			var urisForDelete = entities.Select(p => p.Uri).ToArray();
			provider.Proxy.BulkDelete(urisForDelete);
		}

		/// <summary>
		/// Casts the specified collection to the type specified by T
		/// </summary>
		/// <typeparam name="T">resulting type</typeparam>
		/// <param name="set"></param>
		/// <returns></returns>
		protected List<T> CastCollection<T>(IList set)
		{
			// Null gives null. Otherwise a new list is built, and it throws if an element is not a
			// T.
			return set == null ? null : set.Cast<T>().ToList();
		}
	}
}
