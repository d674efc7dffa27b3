/*
 * Name/value pair that forms one entry of a notification setting, serializable both as a data
 * contract and through the Serializable attribute.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[DataContract(Name = "AlertNotificationProperty", Namespace = "http://schemas.valtemex.com/2008/Core")]
	[Serializable]
	public class AlertNotificationProperty
	{
		public AlertNotificationProperty()
		{
		}

		/// <summary>
		/// Rejects a null name or value, while empty strings are accepted; the parameterless
		/// constructor and the setters skip these checks.
		/// </summary>
		public AlertNotificationProperty(string name, string value)
			: this()
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			Name = name;
			Value = value;
		}

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Value { get; set; }
	}
}
