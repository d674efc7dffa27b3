/*
 * Holds one immutable routing entry, which maps a target instance (optionally filtered by local
 * instance) to the proxy kind and proxy target used to reach it; IRoutingTableSource returns these
 * per local and target pair. Equality and hashing cover all four values, so items compare by
 * content and can serve as dictionary keys.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.JobEngine.Routing
{
	public enum RouterProxyType
	{
		Wcf = 0,
		Agent = 1
	}

	public class RoutingTableItem
	{
		/// <summary>
		/// Only proxyTarget and targetInstanceId are required; localInstanceIdFilter may be null.
		/// </summary>
		public RoutingTableItem(string localInstanceIdFilter, string targetInstanceId, RouterProxyType proxyType, string proxyTarget)
		{
			if (proxyTarget == null)
			{
				throw new ArgumentNullException("proxyTarget");
			}

			if (targetInstanceId == null)
			{
				throw new ArgumentNullException("targetInstanceId");
			}

			LocalInstanceIdFilter = localInstanceIdFilter;
			TargetInstanceId = targetInstanceId;
			ProxyType = proxyType;
			ProxyTarget = proxyTarget;
		}

		public string LocalInstanceIdFilter { get; }

		public string TargetInstanceId { get; }

		public RouterProxyType ProxyType { get; }

		public string ProxyTarget { get; }

		#region Equality members

		public override bool Equals(object obj)
		{
			var item = obj as RoutingTableItem;
			// Strings compare ordinally and case-sensitively, and two null filters count as equal.
			return item != null &&
			       LocalInstanceIdFilter == item.LocalInstanceIdFilter &&
			       TargetInstanceId == item.TargetInstanceId &&
			       ProxyType == item.ProxyType &&
			       ProxyTarget == item.ProxyTarget;
		}

		public override int GetHashCode()
		{
			int hashCode = 1116389327;
			// Each value is folded in by multiply-then-add; EqualityComparer.Default hashes a null
			// string as zero, so a null filter does not throw here.
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(LocalInstanceIdFilter);
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TargetInstanceId);
			hashCode = hashCode * -1521134295 + ProxyType.GetHashCode();
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ProxyTarget);
			return hashCode;
		}

		public override string ToString()
		{
			// Produces a one-line form with string values in quotes and the proxy type shown as
			// RouterProxyType.Member.
			return nameof(RoutingTableItem) + " { " +
				$"{nameof(LocalInstanceIdFilter)} = \"{LocalInstanceIdFilter}\", " +
				$"{nameof(TargetInstanceId)} = \"{TargetInstanceId}\", " +
				$"{nameof(ProxyType)} = {nameof(RouterProxyType)}.{ProxyType}, " +
				$"{nameof(ProxyTarget)} = \"{ProxyTarget}\", " +
				" }";
		}

		#endregion
	}
}
