/*
 * Holds the notification configuration for one object type: an enabled flag, subject, severity and
 * a set of named properties. The properties live in a private dictionary keyed by name, so adding
 * a property whose Name is already present replaces the earlier entry instead of adding a second
 * one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[DataContract(Name = "AlertNotificationSetting", Namespace = "http://schemas.valtemex.com/2008/Core")]
	[Serializable]
	public class AlertNotificationSettings
	{
		/// <summary>
		/// Serialized even though private; AddProperty keys entries by property.Name, but the
		/// indexer setter can store under any key.
		/// </summary>
		[DataMember]
		private Dictionary<string, AlertNotificationProperty> _properties;

		[DataMember]
		public string NetObjectType { get; set; }

		[DataMember]
		public bool Enabled { get; set; }

		[DataMember]
		public string Subject { get; set; }

		[DataMember]
		public string Severity { get; set; }

		public IEnumerable<AlertNotificationProperty> NotificationProperties => _properties.Values;

		/// <summary>
		/// Reading an absent key throws KeyNotFoundException, and writing stores under the given
		/// key without checking it against the value's Name.
		/// </summary>
		public AlertNotificationProperty this[string key]
		{
			get
			{
				return _properties[key];
			}
			set
			{
				_properties[key] = value;
			}
		}

		/// <summary>
		/// The strings start empty rather than null.
		/// </summary>
		public AlertNotificationSettings()
		{
			_properties = new Dictionary<string, AlertNotificationProperty>();
			Subject = string.Empty;
			Severity = string.Empty;
			NetObjectType = string.Empty;
		}

		public AlertNotificationSettings(string netObjectType, IEnumerable<AlertNotificationProperty> properties)
			: this()
		{
			NetObjectType = netObjectType;
			AddProperties(properties);
		}

		public void AddProperty(AlertNotificationProperty property)
		{
			_properties[property.Name] = property;
		}

		public void Clear()
		{
			_properties.Clear();
		}

		public void Remove(string propertyName)
		{
			_properties.Remove(propertyName);
		}

		public void AddProperties(IEnumerable<AlertNotificationProperty> properties)
		{
			foreach (AlertNotificationProperty property in properties)
			{
				AddProperty(property);
			}
		}
	}
}
