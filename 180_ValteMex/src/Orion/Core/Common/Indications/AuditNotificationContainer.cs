/*
 * Wraps an incoming indication's type and two property bags and works out which account an audit
 * is attributed to. The constructor resolves the account once: the current thread's
 * AuditMessageInspector.UserContext when set, else "SYSTEM", and in the "SYSTEM" case an AccountId
 * indication property overrides it. Typed getters read either bag, converting with
 * Convert.ChangeType when the stored value has another type.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.Orion.Core.Common.Proxy.Audit;

namespace ValteMex.Orion.Core.Common.Indications
{
	public class AuditNotificationContainer
	{
		private readonly string indication_type;
		private readonly PropertyBag indication_properties;
		private readonly PropertyBag source_instance_properties;
		private readonly string accountId;

		public AuditNotificationContainer(Indication indication) : this(indication.IndicationType, indication.IndicationProperties, indication.SourceInstanceProperties)
		{
		}

		public AuditNotificationContainer(string indicationType, PropertyBag indicationProperies, PropertyBag sourceInstanceProperties)
		{
			indication_type = indicationType;
			indication_properties = indicationProperies;
			source_instance_properties = sourceInstanceProperties;

			if (!string.IsNullOrEmpty(AuditMessageInspector.UserContext))
			{
				accountId = AuditMessageInspector.UserContext;
			}
			else
			{
				accountId = "SYSTEM";
			}

			//this is necesarry for example there is no audit context in the class a indication() - 
			//the solution is indication propery AccountID SYSTEM
			if (System.String.CompareOrdinal(accountId, "SYSTEM") == 0 && indication_properties != null && indication_properties.TryGetValue(IndicationConstants.AccountId, out var o) )
			{
				// A non-string property value becomes null through the as cast, leaving AccountId
				// null.
				accountId = o as string;

				// An id containing the marker string checked here, in any case, is mapped back to
				// SYSTEM, and the shared property bag is rewritten in place so later readers see
				// the same value.
				if (!string.IsNullOrEmpty(accountId) && accountId.IndexOf("cn=valtemex-orion;", StringComparison.OrdinalIgnoreCase) != -1)
				{
					accountId = "SYSTEM";
					indication_properties[IndicationConstants.AccountId] = accountId;
				}
			}
		}

		public string IndicationType => indication_type;

		public string AccountId => accountId;

		public PropertyBag IndicationProperties => indication_properties;

		public PropertyBag SourceInstanceProperties => source_instance_properties;

		/// <summary>
		/// Throws KeyNotFoundException when the bag is null or lacks the key; a stored int 5 read
		/// as string goes through Convert.ChangeType and returns "5".
		/// </summary>
		public T GetIndicationPropertyValue<T>(string key)
		{
			if (indication_properties != null && indication_properties.TryGetValue(key, out object obj))
			{
				if (obj != null && !(obj is T))
				{
					return (T)Convert.ChangeType(obj, typeof(T));
				}

				return (T)obj;
			}

			throw new KeyNotFoundException(string.Format("Unable to get key '{0}' in IndicationProperties of {1}.", key, indication_type));
		}

		public T GetSourceInstancePropertyValue<T>(string key)
		{
			if (source_instance_properties != null && source_instance_properties.TryGetValue(key, out object obj))
			{
				if (obj != null && !(obj is T))
				{
					return (T)Convert.ChangeType(obj, typeof(T));
				}

				return (T)obj;
			}

			throw new KeyNotFoundException(string.Format("Unable to get key '{0}' in SourceInstanceProperties of {1}.", key, indication_type));
		}

		/// <summary>
		/// Returns false only when the bag is null or the key is absent; a value that cannot be
		/// converted throws from Convert.ChangeType instead of returning false.
		/// </summary>
		public bool TryGetIndicationPropertyValue<T>(string key, out T obj)
		{
			if (indication_properties != null && indication_properties.TryGetValue(key, out object objT))
			{
				obj = (objT is T) ? (T)objT : (T)Convert.ChangeType(objT, typeof(T));
				return true;
			}

			obj = default(T);
			return false;
		}

		public bool TryGetSourceInstancePropertyValue<T>(string key, out T obj)
		{
			if (source_instance_properties != null && source_instance_properties.TryGetValue(key, out object objT))
			{
				obj = (objT is T) ? (T)objT : (T)Convert.ChangeType(objT, typeof(T));
				return true;
			}

			obj = default(T);
			return false;
		}
	}
}
