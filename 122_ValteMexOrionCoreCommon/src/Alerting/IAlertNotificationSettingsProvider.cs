/*
 * Declares how alert notification settings are obtained and turned into notification property
 * objects. Settings come either as defaults or from an XML string, keyed by object type and alert
 * name. The two generic methods then build a property object of a type the caller chooses, taking
 * a string-to-string macroParser delegate along with the alert and object details.
 */
using System;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Notification;

namespace ValteMex.Orion.Core.Common.Alerting
{
	public interface IAlertNotificationSettingsProvider
	{
	    /// <summary>
	    /// The new() constraint lets an implementation create T itself. Object ids here are strings
	    /// and the alert id is a Guid, while the basic-indication variant below uses int ids.
	    /// </summary>
	    T GetAlertNotificationProperties<T>(
			Func<string, string> macroParser,
			string objectId,
			string objectType,
			string objectName,
			Guid alertDefId,
			string alertName,
			DateTime triggerTime,
            AlertNotificationSettings notificationSettings)
			where T : AlertNotificationProperties, new();

	    T GetBasicAlertIndicationProperties<T>(Func<string, string> macroParser, int objectId, string objectType, string objectName, int alertId, int propertyId, 
            string alertName, DateTime triggerTime, AlertNotificationSettings notificationSettings)
			where T : BasicAlertIndicationProperties, new();

		AlertNotificationSettings GetDefaultAlertNotificationSettings(string netObjectType, string alertName);
		AlertNotificationSettings GetAlertNotificationSettings(string netObjectType, string alertName, string settingsXml);
	}
}
