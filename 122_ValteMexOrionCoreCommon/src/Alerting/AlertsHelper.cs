using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Principal;
using System.Threading;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.Models.Alerting;
using ValteMex.Orion.Core.Common.Strings;
using Resources = ValteMex.Orion.Core.Common.Strings.Resources;

namespace ValteMex.Orion.Core.Common.Alerting
{
	/// <summary>
	/// Helper class for Alerting 
	/// </summary>
	public class AlertsHelper
	{
		/// <summary>
		/// Generates key for alert definition for gien {AlertDefinition || ActiveAlert}, {NetObject}
		/// </summary>
		/// <param name="alertDefinitionId">Alert difinition Id to be used when creating alert key. <see cref="ActiveAlert.AlertDefID"/> or <see cref="AlertDefinition.AlertDefID"/>  </param>
		/// <param name="objectId">Object Id <see cref="ActiveAlert.RelatedNetObjectID"/></param>
		/// <param name="objectType">Object type <see cref="ActiveAlert.RelatedNetObjectType"/></param>
		/// <returns></returns>
		public static string GetAlertKey(string alertDefinitionId, string objectId, string objectType)
		{
			// No escaping: a ':' inside any part makes TryParseAlertKey split it wrongly. Example:
			// "5", "12", "Node" gives "5:12:Node".
			return alertDefinitionId + ":" + objectId + ":" + objectType;
		}

		/// <summary>
		/// Parses alert key to get the string values of the AlertDefId, objectId, and objectType.
		/// </summary>
		/// <param name="alertKey"> Key of format AlertDefId:ObjectId:ObjectType</param>
		/// <param name="alertDefId">Out value for Alert Def Id, null if cannot be parsed from the alert key parameter</param>
		/// <param name="objectId">Out value for Object Id, null if cannot be parsed from the alert key parameter</param>
		/// <param name="objectType">Out value for Object Type, null if cannot be parsed from the alert key parameter</param>
		/// <returns>True if alert key could be parsed</returns>
		public static bool TryParseAlertKey(string alertKey, out string alertDefId, out string objectId, out string objectType)
		{
			alertDefId = null;
			objectId = null;
			objectType = null;
			// A null key throws NullReferenceException here instead of returning false.
			int firstParam = alertKey.IndexOf(':', 0);
			int secondParam = alertKey.IndexOf(':', firstParam+1);
			// Fails on a missing separator or an empty definition id (key starting with ':'). Any
			// colons after the second one stay in objectType.
			if (firstParam <= 0 || secondParam <= 0)
			 	return false;

			// Every part is trimmed, so "5 : 12 : Node" parses as "5", "12", "Node".
			alertDefId = alertKey.Substring(0, firstParam).Trim();
			objectId = alertKey.Substring(firstParam + 1, (secondParam - firstParam) - 1).Trim();
			objectType = alertKey.Substring(secondParam + 1).Trim();
			
			return true;
		}


	    public static IEnumerable<CustomProperty> GetCustomPropertiesForActiveAlertsSwis(string entityName)
	    {const string sqlQueryTemplate = @"SELECT DISTINCT cp.Field, cp.DataType
FROM Orion.CustomProperty cp
where cp.TargetEntity = '{0}'";

	        var customProperties = new List<CustomProperty>();
                       
            // Federation follows the current setting, and errors are appended to the results, for
            // the duration of the query.
            using (new SwisSettingsContext { FederationEnabled = SwisFederationInfo.IsFederationEnabled, AppendErrors = true})
	        {
	            using (var proxy = GetSwisProxy())
	            {
	                // Single quotes are doubled so the entity name cannot end the quoted literal
	                // in the query. A null name becomes an empty literal.
	                var query = string.Format(sqlQueryTemplate, entityName?.Replace("'", "''"));
	                foreach (DataRow row in proxy.Query(query).Rows)
	                {
	                    customProperties.Add(new CustomProperty
	                    {
	                        DatabaseColumnType = row["DataType"]?.ToString(),
	                        PropertyName = row["Field"]?.ToString()
	                    });
	                }
	            }
	        }

	        return customProperties;
	    }

        private static IInformationServiceProxy2 GetSwisProxy()
        {
            IInformationServiceProxy2 proxy;
            // Queries run as the thread's user when it has a name, otherwise as the system
            // account, so results follow that user's permissions.
            var threadPrincipal = Thread.CurrentPrincipal;
            if (threadPrincipal != null && (!string.IsNullOrEmpty(threadPrincipal.Identity.Name)))
            {
                proxy = SwisConnectionProxyPool.GetCreatorForUser(threadPrincipal.Identity.Name).Create();
            }
            else
            {
                proxy = SwisConnectionProxyPool.GetSystemCreator().Create();
            }

            return proxy;
        }

        /// <summary>
        /// The separator and the suffix format must agree, because
        /// GetOriginalUsernameFromAcknowledgeUsername splits on the separator. Example: "jsmith"
        /// plus "Email" gives "jsmith - Email".
        /// </summary>
        private const string _acknowledgeUsernameSeparator = " - ";
        private const string _acknowledgementUsernameSuffixformat = " - {0}";
		public static string GetAcknowledgeUsername(string username, AlertAcknowledgeType type)
		{
			return username + string.Format(_acknowledgementUsernameSuffixformat, GetAcknowledgeMethodDisplayString(type));
		}

		public static string GetAcknowledgeUsername(string username, string method)
		{
			string res = username;

			// A blank method adds no suffix, so the user name is returned as given.
			if (!string.IsNullOrWhiteSpace(method))
			{
				res += string.Format(_acknowledgementUsernameSuffixformat, method);
			}

			return res;
		}

		public static string GetAcknowledgeMethodDisplayString(AlertAcknowledgeType type)
		{
			switch (type)
			{
				case AlertAcknowledgeType.Email: return Resources.COREBUSINESSLAYERDAL_CODE_YK0_6;
				case AlertAcknowledgeType.Website: 
					return Resources.COREBUSINESSLAYERDAL_CODE_YK0_5;
				default:
					// Types without a localized string use the enum name.
					return type.ToString();
			}
		}

		public static void GetOriginalUsernameFromAcknowledgeUsername(string acknowledgementUsername, out string accountId, out string method)
		{
			// Splits at the first " - ", so a user name that itself contains " - " is split inside
			// the name.
			int tokenStartIndex = acknowledgementUsername.IndexOf(_acknowledgeUsernameSeparator, StringComparison.OrdinalIgnoreCase);

			if (tokenStartIndex < 0)
			{
				accountId = acknowledgementUsername;
				method = string.Empty;
				return;
			}
			
			accountId = acknowledgementUsername.Substring(0, tokenStartIndex);
			method = acknowledgementUsername.Substring(tokenStartIndex + _acknowledgeUsernameSeparator.Length);
		}
	}
}
