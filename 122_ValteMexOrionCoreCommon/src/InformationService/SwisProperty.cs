using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.InformationService
{
	/// <summary>
	/// Describes one property of an entity. Metadata and CustomData are always created here, but
	/// Values, MinValue and MaxValue stay null until they are set.
	/// </summary>
	public class SwisProperty
	{
		public SwisProperty()
		{
			// This dictionary uses the default comparer, so its keys are case-sensitive, unlike
			// SwisEntity.Properties.
			Metadata = new Dictionary<string, string>();
			CustomData = new Dictionary<string, object>();
		}

		#region High Level Properties

		/// <summary>
		/// Gets or sets the name of this property.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		public string Name { get; set; }

		/// <summary>
		/// Name of entity, which this property belongs to.
		/// </summary>
		/// <value>
		/// Entity name of this property.
		/// </value>
		public string EntityName { get; set; }

		/// <summary>
		/// Display name of this property.
		/// </summary>
		/// <value>
		/// Can be <see langword="null"/>
		/// </value>
		public string DisplayName { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this property is key.
		/// </summary>
		/// <value>
		///   <c>true</c> if this property is key; otherwise, <c>false</c>.
		/// </value>
		public bool IsKey { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this property is published.
		/// </summary>
		/// <value>
		///   <c>true</c> if this property is published; otherwise, <c>false</c>.
		/// </value>
		public bool IsPublished { get; set; }

		/// <summary>
		/// Gets or sets the type of the data.
		/// </summary>
		/// <value>
		/// The type of the data.
		/// </value>
		public string DataType { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is statistic.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is statistic; otherwise, <c>false</c>.
		/// </value>
		public bool IsStatistic { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is managed.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is managed; otherwise, <c>false</c>.
		/// </value>
		public bool IsManaged { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is filter by.
		/// </summary>
		/// <value>
		///   <c>true</c> if this property is used as filter by property; otherwise, <c>false</c>.
		/// </value>
		public bool IsFilterBy { get; set; }

		/// <summary>
        /// Gets or sets a value indicating whether this instance is group by.
		/// </summary>
		/// <value>
        ///   <c>true</c> if this property is used as group by property; otherwise, <c>false</c>.
		/// </value>
		public bool IsGroupBy { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this property is inherited.
		/// </summary>
		/// <value>
		///   <c>true</c> if this property is inherited; otherwise, <c>false</c>.
		/// </value>
		public bool IsInherited { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this property utc time is in local time.
		/// </summary>
		/// <value>
		///   <c>true</c> if this property utc time is in local time; otherwise, <c>false</c>.
		/// </value>
		public bool UtcTimeIsInLocalTime { get; set; }

		/// <summary>
		/// Gets or sets the values of this property.
		/// That means all valid enum values if this property is enum type.
		/// </summary>
		/// <value>
		/// The values.
		/// </value>
		public string[] Values { get; set; }

		/// <summary>
		/// Gets or sets the min value.
		/// </summary>
		/// <value>
		/// The min value.
		/// </value>
		public string MinValue { get; set; }

		/// <summary>
		/// Gets or sets the max value.
		/// </summary>
		/// <value>
		/// The max value.
		/// </value>
		public string MaxValue { get; set; }

		/// <summary>
		/// Gets or sets the events of this property, as the schema lists them.
		/// </summary>
		public string Events { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this property is a navigation property.
		/// </summary>
		public bool IsNavigable { get; set; }

		/// <summary>
		/// Gets or sets the description of this property.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets the units of this property's values.
		/// </summary>
		public string Units { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this property is a favorite.
		/// </summary>
		public bool IsFavorite { get; set; }

		/// <summary>
		/// Additional data for this property.
		/// </summary>
		/// <value>
		/// Additional metadata.
		/// </value>
		public Dictionary<string, string> Metadata { get; private set; }

		/// <summary>
		/// Returns null when Name has not been set.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Gets the specified metadata value (i.e. IsVisible metadata)
		/// </summary>
		public string GetMetadata(string key, string defaultValue)
		{
            string value;

			// A missing key returns defaultValue unchanged.
			if (!Metadata.TryGetValue(key, out value))
				value = defaultValue;

			return value;
		}

		/// <summary>
		/// Stores custom application data for this property.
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
			// A missing name throws KeyNotFoundException and a wrong type throws
			// InvalidCastException; nothing is converted.
			return (T)CustomData[name];
		}

		#endregion
	}
}
