using System;
using System.Collections.Generic;
using System.Data;
using ValteMex.Orion.Core.Models.Actions;
using ValteMex.Orion.Core.Models.Alerting;

namespace ValteMex.Orion.Core.Common.DALs
{
	/// <summary>
	/// Whether notifications are sent for an alert, and their settings as stored
	/// (AlertConfigurations.NotifyEnabled, NotificationSettings).
	/// </summary>
	public class AlertNotificationSetting
	{
		public bool Enabled { get; set; }
		public string Settings { get; set; }
	}

	/// <summary>
	/// An alert configuration: one row of AlertConfigurations, read by the SQL and SWIS alert DALs.
	/// </summary>
	public class OrionAlertBase
	{
		public int? AlertID { get; set; }
		public string Uri { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string ObjectType { get; set; }
		public bool Enabled { get; set; }
		public long Frequency { get; set; }
		public IEnumerable<AlertConditionShelve> Trigger { get; set; }
		public IEnumerable<AlertConditionShelve> Reset { get; set; }
		public List<ActionDefinition> TriggerActions { get; set; }
		public List<ActionDefinition> ResetActions { get; set; }
		public int Severity { get; set; }
		public string AlertMessage { get; set; }
		public string Category { get; set; }
		public AlertNotificationSetting NotificationSetting { get; set; }
		public IDictionary<string, object> CustomProperties { get; set; }

		/// <summary>
		/// The alert of the reader's current row; columns the row lacks (Uri in the SQL view) stay unset.
		/// </summary>
		public static OrionAlertBase FromReader(IDataRecord reader)
		{
			OrionAlertBase alert;
			FromReader(reader, out alert);
			return alert;
		}

		/// <summary>
		/// Sets alert before reading the columns, so a caller that catches a failure still sees the
		/// part that was read.
		/// </summary>
		public static void FromReader(IDataRecord reader, out OrionAlertBase alert)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			alert = new OrionAlertBase();
			var columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			for (int i = 0; i < reader.FieldCount; i++)
				columns.Add(reader.GetName(i));

			Func<string, object> value = name => columns.Contains(name) && !(reader[name] is DBNull) ? reader[name] : null;

			alert.AlertID = value("AlertID") == null ? null : Convert.ToInt32(value("AlertID"));
			alert.Uri = (string)value("Uri");
			alert.Name = (string)value("Name");
			alert.Description = (string)value("Description");
			alert.ObjectType = (string)value("ObjectType");
			alert.Enabled = value("Enabled") != null && Convert.ToBoolean(value("Enabled"));
			alert.Frequency = value("Frequency") == null ? 0 : Convert.ToInt64(value("Frequency"));
			alert.Trigger = AlertConditionShelve.FromXmlStringEnumerable((string)value("Trigger"));
			alert.Reset = AlertConditionShelve.FromXmlStringEnumerable((string)value("Reset"));
			alert.Severity = value("Severity") == null ? 0 : Convert.ToInt32(value("Severity"));
			alert.AlertMessage = (string)value("AlertMessage");
			alert.Category = (string)value("Category");
			if (value("NotifyEnabled") != null || value("NotificationSettings") != null)
			{
				alert.NotificationSetting = new AlertNotificationSetting
				{
					Enabled = value("NotifyEnabled") != null && Convert.ToBoolean(value("NotifyEnabled")),
					Settings = (string)value("NotificationSettings")
				};
			}
		}

		/// <summary>
		/// The writable columns of AlertConfigurations, keyed by column name (AlertID is the identity
		/// and is not written).
		/// </summary>
		public Dictionary<string, object> GetProperties()
		{
			var properties = new Dictionary<string, object>
			{
				{ "Name", Name },
				{ "Description", Description },
				{ "ObjectType", ObjectType },
				{ "Enabled", Enabled },
				{ "Frequency", Frequency },
				{ "Trigger", AlertConditionShelve.ToXmlStringEnumerable(Trigger) },
				{ "Reset", AlertConditionShelve.ToXmlStringEnumerable(Reset) },
				{ "Severity", Severity },
				{ "AlertMessage", AlertMessage },
				{ "Category", Category }
			};
			if (NotificationSetting != null)
			{
				properties.Add("NotifyEnabled", NotificationSetting.Enabled);
				properties.Add("NotificationSettings", NotificationSetting.Settings);
			}
			return properties;
		}
	}
}
