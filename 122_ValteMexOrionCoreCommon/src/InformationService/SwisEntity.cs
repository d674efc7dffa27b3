using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.InformationService
{
	/// <summary>
	/// Describes one queryable entity type in the schema. The constructor always creates the three
	/// dictionaries, so they are never null, while BaseTypesAll and BaseTypes stay null until they
	/// are assigned.
	/// </summary>
	public class SwisEntity
	{
		public SwisEntity()
		{
			// Property lookup ignores case, so "Caption" and "caption" find the same entry.
			// Metadata and CustomData keys are case-sensitive.
			Properties = new Dictionary<string, SwisProperty>(StringComparer.OrdinalIgnoreCase);
			Metadata = new Dictionary<string, string>();
			CustomData = new Dictionary<string, object>();
		}

		#region High Level Properties

		/// <summary>
		/// Gets or sets the Display Name Singular of entity.
		/// </summary>
		/// <value>
		/// Can be <see langword="null" />
		/// </value>
		public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the Display Name Plural of entity.
        /// </summary>
        /// <value>
        /// Can be <see langword="null" />
        /// </value>
        public string DisplayNamePlural { get; set; }

		/// <summary>
		/// Gets or sets the full name of this entity.
		/// </summary>
		/// <value>
		/// The full name.
		/// </value>
		public string FullName { get; set; }

		/// <summary>
		/// Gets or sets the name of this entity.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the type of the net object.
		/// </summary>
		/// <value>
		/// The type of the net object.
		/// </value>
		public string NetObjectType { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="SwisEntity"/> is abstract.
		/// </summary>
		/// <value>
		///   <c>true</c> if abstract; otherwise, <c>false</c>.
		/// </value>
		public bool IsAbstract { get; set; }

		/// <summary>
		/// Gets or sets the base type name.
		/// </summary>
		/// <value>
		/// The base type name of this entity.
		/// </value>
		public string BaseType { get; set; }

		/// <summary>
		/// Gets the base type names.
		/// </summary>
		/// <value>
		/// All available base type names.
		/// </value>
		public List<string> BaseTypesAll { get; set; }

		/// <summary>
		/// Gets the base type.
		/// </summary>
		/// <value>
		/// The base type.
		/// </value>
		public List<SwisEntityTypeBase> BaseTypes { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this entity is published.
		/// </summary>
		/// <value>
		///   <c>true</c> if this entity is published; otherwise, <c>false</c>.
		/// </value>
		public bool IsPublished { get; set; }

		/// <summary>
		/// Gets or sets the events this entity raises, as the schema lists them.
		/// </summary>
		public string Events { get; set; }

		/// <summary>
		/// Properties that this entity is composed out of.
		/// </summary>
		/// <value>
		/// All properties defined for this entity.
		/// </value>
		public Dictionary<string, SwisProperty> Properties { get; private set; }

		/// <summary>
		/// Gets the property with the specified name if exists.
		/// </summary>
		public bool TryGetProperty(string name, out SwisProperty property)
		{
			// Case is ignored here because of the comparer above; a null name throws
			// ArgumentNullException.
			return Properties.TryGetValue(name, out property);
		}

		/// <summary>
		/// Metadata values defined for this entity.
		/// </summary>
		/// <value>
		/// All entity metadata.
		/// </value>
		public Dictionary<string, string> Metadata { get; private set; }

		/// <summary>
		/// Gets the specified metadata value (i.e. IsVisible metadata)
		/// </summary>
		public string GetMetadata(string key, string defaultValue)
		{
			string value;

			// A missing key returns defaultValue, and that value may itself be null.
			if (!Metadata.TryGetValue(key, out value))
				value = defaultValue;

			return value;
		}

		/// <summary>
		/// Stores custom application data for this entity.
		/// </summary>
		public Dictionary<string, object> CustomData { get; private set; }

		/// <summary>
		/// Gets a custom data from CustomData dictionary.
		/// </summary>
		/// <typeparam name="T">Type of data</typeparam>
		/// <param name="name">Name of data</param>
		/// <returns>Returns strongly typed data from CustomData dictionary.</returns>
		public T GetData<T>(string name)
		{
			// A missing name throws KeyNotFoundException. A stored value of another type throws
			// InvalidCastException, and a null value throws when T is a value type.
			return (T)CustomData[name];
		}

		#endregion
	}
}
