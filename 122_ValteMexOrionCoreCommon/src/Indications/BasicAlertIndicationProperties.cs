/*
 * Holds the basic fields of an alert indication and flattens them into a PropertyBag keyed by
 * field name. AlertType is always Orion.ActiveAlerts. UserProperties starts as an empty bag, so it
 * is non-null unless it is replaced.
 */
using System;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
	public class BasicAlertIndicationProperties
	{
		public BasicAlertIndicationProperties()
		{
			UserProperties = new PropertyBag();
		}

		public int AlertId { get; set; }
		public int ObjectId { get; set; }
		public int PropertyId { get; set; }
		public string ObjectType { get; set; }
		public string ObjectName { get; set; }
		public string NetObject { get; set; }
		public DateTime TriggerTimeStamp { get; set; }
		public string AlertType { get { return "Orion.ActiveAlerts"; } }
		public string DetailsUrl { get; set; }
		public string Message { get; set; }
		public string Severity { get; set; }
		public PropertyBag UserProperties { get; set; }

		/// <summary>
		/// The method is virtual so derived types can add fields. UserProperties goes in as a
		/// nested bag, and unset strings go in as null.
		/// </summary>
		public virtual PropertyBag CreatePropertyBag()
		{
			var properties = new PropertyBag();
			properties.Add("AlertId", AlertId);
			properties.Add("ObjectId", ObjectId);
			properties.Add("PropertyId", PropertyId);
			properties.Add("ObjectType", ObjectType);
			properties.Add("ObjectName", ObjectName);
			properties.Add("NetObject", NetObject);
			properties.Add("TriggerTimeStamp", TriggerTimeStamp);
			properties.Add("AlertType", AlertType);
			properties.Add("DetailsUrl", DetailsUrl);
			properties.Add("Message", Message);
			properties.Add("Severity", Severity);
			properties.Add("UserProperties", UserProperties);
			return properties;
		}
	}
}
