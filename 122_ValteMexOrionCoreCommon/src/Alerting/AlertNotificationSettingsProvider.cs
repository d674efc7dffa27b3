using ValteMex.Logging;
using System;
using System.Globalization;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Notification;

namespace ValteMex.Orion.Core.Common.Alerting
{
	/// <summary>
	/// Provides Alert Notification settings.
	/// </summary>
	public class AlertNotificationSettingsProvider : IAlertNotificationSettingsProvider
	{
		/// <summary>
		/// Source of the default per-object-type properties used when no settings XML is given.
		/// </summary>
		private readonly IAlertNotificationPropertiesLoader _propertiesLoader;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public AlertNotificationSettingsProvider() : this(new AlertNotificationPropertiesLoader())
		{
		}

		/// <summary>
		/// Constructor for unit testing.
		/// </summary>
		/// <param name="propertiesLoader">Alert Notification properties loader.</param>
		internal AlertNotificationSettingsProvider(IAlertNotificationPropertiesLoader propertiesLoader)
		{
			_propertiesLoader = propertiesLoader;
		}
		
		/// <summary>
		/// Gets alert notification properties based on Macro parser.
		/// </summary>
		/// <typeparam name="T">Final message Type.</typeparam>
		/// <param name="macroParser">Macro parsing function.</param>
		/// <param name="objectId">ObjectId</param>
		/// <param name="objectType">ObjectType eg.: Node, Interface, Volume </param>
		/// <param name="objectName">Object Name.</param>
		/// <param name="alertDefId">Alert definition id.</param>
		/// <param name="alertName">Alert name.</param>
		/// <param name="triggerTime">Alert trigger time.</param>
		/// <param name="notificationSettingsXml">Alert notification settings XML.</param>
		/// <returns></returns>
		public T GetAlertNotificationProperties<T>(Func<string, string> macroParser, string objectId, string objectType, string objectName, Guid alertDefId, string alertName, DateTime triggerTime, string notificationSettingsXml)
			where T : AlertNotificationProperties, new()
		{
			return GetAlertNotificationProperties<T>(macroParser, objectId, objectType, objectName, alertDefId, alertName, triggerTime, notificationSettingsXml,
				ModuleAlertsMap.FindNetObjectPrefix, new AlertNotificationSettingsConverter());
		}

		/// <summary>
		/// Gets alert notification properties based on Macro parser.
		/// </summary>
		/// <typeparam name="T">Final message Type.</typeparam>
		/// <param name="macroParser">Macro parsing function.</param>
		/// <param name="objectId">ObjectId</param>
		/// <param name="objectType">ObjectType eg.: Node, Interface, Volume </param>
		/// <param name="objectName">Object Name.</param>
		/// <param name="alertDefId">Alert definition id.</param>
		/// <param name="alertName">Alert name.</param>
		/// <param name="triggerTime">Alert trigger time.</param>
		/// <param name="notificationSettingsXml">Alert notification settings XML.</param>
		/// <param name="netObjectPrefixLookup">Function to translate object type to NetObject prefix.</param>
		/// <param name="settingsConverter">Converter of alert notification XML to <see cref="AlertNotificationSettings"/>.</param>
		/// <returns></returns>
		internal T GetAlertNotificationProperties<T>(Func<string, string> macroParser, string objectId, string objectType,
			string objectName, Guid alertDefId, string alertName, DateTime triggerTime, string notificationSettingsXml,
			Func<string, string> netObjectPrefixLookup, IAlertNotificationSettingsConverter settingsConverter)
			where T : AlertNotificationProperties, new()
		{
			AlertNotificationSettings settings = GetAlertNotificationSettings(objectType, alertName, notificationSettingsXml, settingsConverter);
			return GetAlertNotificationProperties<T>(macroParser, objectId, objectType, objectName, alertDefId, alertName, triggerTime, settings,
				netObjectPrefixLookup);
		}

		/// <summary>
		/// Gets alert notification properties based on Macro parser.
		/// </summary>
		/// <typeparam name="T">Final message Type.</typeparam>
		/// <param name="macroParser">Macro parsing function.</param>
		/// <param name="objectId">ObjectId</param>
		/// <param name="objectType">ObjectType eg.: Node, Interface, Volume </param>
		/// <param name="objectName">Object Name.</param>
		/// <param name="alertDefId">Alert definition id.</param>
		/// <param name="alertName">Alert name.</param>
		/// <param name="triggerTime">Alert trigger time.</param>
		/// <param name="notificationSettings">Alert Notification Settings instance.</param>
		/// <returns>Instance of <typeparamref name="T"/>.</returns>
		public T GetAlertNotificationProperties<T>(Func<String, String> macroParser, string objectId, string objectType, string objectName, Guid alertDefId, string alertName, DateTime triggerTime, AlertNotificationSettings notificationSettings)
			where T : AlertNotificationProperties, new()
		{
			return GetAlertNotificationProperties<T>(macroParser, objectId, objectType, objectName, alertDefId, alertName, triggerTime, notificationSettings, ModuleAlertsMap.FindNetObjectPrefix);
		}

		/// <summary>
		/// Gets alert notification properties based on Macro parser.
		/// </summary>
		/// <typeparam name="T">Final message Type.</typeparam>
		/// <param name="macroParser">Macro parsing function.</param>
		/// <param name="objectId">ObjectId</param>
		/// <param name="objectType">ObjectType eg.: Node, Interface, Volume </param>
		/// <param name="objectName">Object Name.</param>
		/// <param name="alertDefId">Alert definition id.</param>
		/// <param name="alertName">Alert name.</param>
		/// <param name="triggerTime">Alert trigger time.</param>
		/// <param name="notificationSettings">Alert Notification Settings instance.</param>
		/// <param name="netObjectPrefixLookup">Function to translate object type to NetObject prefix.</param>
		/// <returns>Instance of <typeparamref name="T"/>.</returns>
		internal T GetAlertNotificationProperties<T>(Func<string, string> macroParser, string objectId, string objectType, string objectName, Guid alertDefId, string alertName, DateTime triggerTime, AlertNotificationSettings notificationSettings, Func<string, string> netObjectPrefixLookup)
			where T : AlertNotificationProperties, new()
		{
			if (macroParser == null)
			{
				// These arguments are checked before any macro parsing, so nothing in the settings
				// is changed when one is missing.
				throw new ArgumentNullException("macroParser");
			}

			if (objectType == null)
			{
				throw new ArgumentNullException("objectType");
			}

			if (alertName == null)
			{
				throw new ArgumentNullException("alertName");
			}

			if (netObjectPrefixLookup == null)
			{
				throw new ArgumentNullException("netObjectPrefixLookup");
			}

			if (notificationSettings == null)
			{
				// Null settings fall back to the defaults: the subject is the alert name and the
				// severity is the warning resource.
				notificationSettings = GetDefaultAlertNotificationSettings(objectType, alertName);
			}

			var alertProperties = new T();
			var extraProperties = new PropertyBag();

			notificationSettings.Subject = SafeMacroParser(macroParser, notificationSettings.Subject);

			// parse  properties
			foreach (var one in notificationSettings.NotificationProperties)
			{
				// Each property value goes through the macro parser; one that fails keeps its raw
				// text. A duplicate Name depends on how PropertyBag.Add treats it.
				extraProperties.Add(one.Name, SafeMacroParser(macroParser, one.Value));
			}

			alertProperties.AlertDefinitionId = alertDefId;
			alertProperties.ObjectId = objectId ?? throw new ArgumentNullException("objectId");
			alertProperties.ObjectType = objectType;
			alertProperties.ObjectName = objectName ?? throw new ArgumentNullException("objectName");
			alertProperties.NetObject = string.Format("{0}:{1}", netObjectPrefixLookup(objectType), objectId);
			alertProperties.TriggerTimeStamp = triggerTime.ToUniversalTime();
			alertProperties.DetailsUrl = macroParser(string.Format(CultureInfo.InvariantCulture, "${{{0}DetailsURL}}", objectType.Replace(" ", string.Empty)));
			alertProperties.Message = notificationSettings.Subject; 
			alertProperties.UserProperties = extraProperties;
			alertProperties.Severity = notificationSettings.Severity;			
			
			return alertProperties;
		}

		public T GetBasicAlertIndicationProperties<T>(Func<String, String> macroParser, int objectId, string objectType, string objectName, int alertId, int propertyId, string alertName, DateTime triggerTime, AlertNotificationSettings notificationSettings)
			where T : Indications.BasicAlertIndicationProperties, new()
		{
			return GetBasicAlertIndicationProperties<T>(macroParser, objectId, objectType, objectName, alertId, propertyId, alertName, triggerTime, notificationSettings, ModuleAlertsMap.FindNetObjectPrefix);
		}

		internal T GetBasicAlertIndicationProperties<T>(Func<string, string> macroParser, int objectId, string objectType, string objectName, int alertId, int propertyId, string alertName, DateTime triggerTime, AlertNotificationSettings notificationSettings, Func<string, string> netObjectPrefixLookup)
			where T : Indications.BasicAlertIndicationProperties, new()
		{
			if (macroParser == null)
			{
				// Same order of checks as the string-id overload; objectName is checked only
				// later, after Subject has already been rewritten.
				throw new ArgumentNullException("macroParser");
			}

			if (objectType == null)
			{
				throw new ArgumentNullException("objectType");
			}

			if (alertName == null)
			{
				throw new ArgumentNullException("alertName");
			}

			if (netObjectPrefixLookup == null)
			{
				throw new ArgumentNullException("netObjectPrefixLookup");
			}

			if (notificationSettings == null)
			{
				// Subject is overwritten in place on the settings object, so a caller's instance
				// holds the expanded text after this call.
				notificationSettings = GetDefaultAlertNotificationSettings(objectType, alertName);
			}

            T alertProperties = new T();
            PropertyBag extraProperties = new PropertyBag();

			notificationSettings.Subject = SafeMacroParser(macroParser, notificationSettings.Subject);

			// parse  properties
			foreach (var one in notificationSettings.NotificationProperties)
			{
				extraProperties.Add(one.Name, SafeMacroParser(macroParser, one.Value));
			}

            alertProperties.AlertId = alertId;
            alertProperties.ObjectId = objectId;
            alertProperties.ObjectType = objectType;
            alertProperties.ObjectName = objectName ?? throw new ArgumentNullException("objectName");
            alertProperties.PropertyId = propertyId;
            alertProperties.NetObject = string.Format("{0}:{1}", netObjectPrefixLookup(objectType), objectId);
            alertProperties.TriggerTimeStamp = triggerTime.ToUniversalTime();
            alertProperties.DetailsUrl = macroParser(string.Format(CultureInfo.InvariantCulture, "${{{0}DetailsURL}}", objectType.Replace(" ", string.Empty)));
            alertProperties.Message = notificationSettings.Subject;
            alertProperties.UserProperties = extraProperties;
            alertProperties.Severity = notificationSettings.Severity;

            return alertProperties;
		}

		/// <summary>
		/// Gets default alert notification settings.
		/// </summary>
		/// <param name="netObjectType">Net object type.</param>
		/// <param name="alertName">Alert name.</param>
		/// <returns>Instance of <see cref="AlertNotificationSettings"/>.</returns>
		public AlertNotificationSettings GetDefaultAlertNotificationSettings(string netObjectType, string alertName)
		{
			// Severity is taken from a localized resource, so the stored text follows the current
			// resource culture.
			var defaultSettings = new AlertNotificationSettings
			{
				NetObjectType = netObjectType,
				Subject = alertName,
				Severity = Strings.Resources.ALERTNOTIFICATIONS_SEVERITY_WARNING
			};
			defaultSettings.AddProperties(_propertiesLoader.GetAlertNotificationProperties(netObjectType));
			
			return defaultSettings;
		}

		/// <summary>
		/// Gets alert notifications properties based on notification settings XML.
		/// </summary>
		/// <param name="netObjectType">Net Object type.</param>
		/// <param name="alertName">Alert name.</param>
		/// <param name="settingsXml">XML with notification settings.</param>
		/// <returns></returns>
		public AlertNotificationSettings GetAlertNotificationSettings(string netObjectType, string alertName, string settingsXml)
		{
			return GetAlertNotificationSettings(netObjectType, alertName, settingsXml, new AlertNotificationSettingsConverter());
		}

		private AlertNotificationSettings GetAlertNotificationSettings(string netObjectType, string alertName, string settingsXml, IAlertNotificationSettingsConverter converter)
		{
			AlertNotificationSettings settings = null;

			// Null or empty XML goes straight to the defaults; XML that does not parse throws
			// instead of falling back.
			if (!string.IsNullOrEmpty(settingsXml))
			{
				settings = GetAlertNotificationSettingsFromXML(netObjectType, settingsXml, converter);
			}

			// The converter throws rather than returning null, so this fallback applies only when
			// no XML was given.
			return settings ?? GetDefaultAlertNotificationSettings(netObjectType, alertName);
		}

		private AlertNotificationSettings GetAlertNotificationSettingsFromXML(string netObjectType, string settingsXml, IAlertNotificationSettingsConverter converter)
		{
			if (settingsXml == null)
			{
				throw new ArgumentNullException("settingsXml");
			}
			if (converter == null)
			{
				throw new ArgumentNullException("converter");
			}

			AlertNotificationSettings settings = converter.FromXml(settingsXml);
			// The object type is not stored in the XML, so it is filled in after parsing.
			settings.NetObjectType = netObjectType ?? throw new ArgumentNullException("netObjectType");

			return settings;
		}

		/// <summary>
		/// A macro failure is logged and the unexpanded text is returned, so one bad macro does not
		/// stop the notification.
		/// </summary>
		private string SafeMacroParser(Func<string, string> macroParser, string text)
		{
			try
			{
				return macroParser(text);
			}
			catch (Exception ex)
			{
				Log.Error(string.Format("Error parsing macros in string: {0}", text), ex);
				return text;
			}
		}

		private static readonly Log Log = new Log();
	}
}
