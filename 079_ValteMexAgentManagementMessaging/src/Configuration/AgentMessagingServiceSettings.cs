/*
 * Loads messaging-service settings from the appSettings section through Read, using key names from
 * Constants; the private setters leave the values fixed once Read returns.
 */
using System;
using System.Configuration;

namespace ValteMex.AgentManagement.Messaging.Contract.Configuration
{
	public class AgentMessagingServiceSettings
	{
		public TimeSpan SessionKeyRenewalInterval { get; private set; }

		public TimeSpan SessionKeyRolloverInterval { get; private set; }

		public string Uri { get; private set; }

		public static AgentMessagingServiceSettings Read()
		{
			var appSettings = System.Configuration.ConfigurationManager.AppSettings;
			// Empty or absent interval keys default to 36000 seconds (10 hours) for renewal and
			// 300 seconds for rollover; any other text goes through TimeSpan.Parse and throws if
			// malformed. Only the Uri is required: an absent key throws
			// ConfigurationErrorsException.
			return new AgentMessagingServiceSettings()
			{
				SessionKeyRenewalInterval = string.IsNullOrEmpty(appSettings[Constants.MessagingServiceSessionKeyRenewalInterval])
					? TimeSpan.FromSeconds(36000)
					: TimeSpan.Parse(appSettings[Constants.MessagingServiceSessionKeyRenewalInterval]),
				SessionKeyRolloverInterval = string.IsNullOrEmpty(appSettings[Constants.MessagingServiceSessionKeyRolloverInterval])
					? TimeSpan.FromSeconds(300)
					: TimeSpan.Parse(appSettings[Constants.MessagingServiceSessionKeyRolloverInterval]),
				Uri = appSettings[Constants.MessagingServiceUri]
					?? throw new ConfigurationErrorsException(string.Format(
						"Required parameter '{0}' is missing from appSettings section.",
						Constants.MessagingServiceUri))
			};
		}
	}
}
