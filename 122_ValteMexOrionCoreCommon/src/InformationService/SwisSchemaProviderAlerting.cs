using System;

using ValteMex.Orion.Core.Common.Alerting;
using ValteMex.Orion.Core.Common.Interfaces;

namespace ValteMex.Orion.Core.Common.InformationService
{
	/// <summary>
	///  This class implements details checking which parts of Entity Structure are available for alert queries and which are not.
	///  Checking is fast and simple.
	/// </summary>
	public class SwisSchemaProviderAlerting : SwisSchemaProvider
	{
		public SwisSchemaProviderAlerting(IInformationServiceProxyCreator proxyCreator) : base(proxyCreator)
		{
		}

		public SwisSchemaProviderAlerting(ISwisSchemaSource source) : base(source)
		{
		}

		public SwisSchemaProviderAlerting(Func<SwisSchema> source) : base(source)
		{
		}

		public override INavigationPathListProvider GetNavigationPathListProvider()
		{
			return new AlertingNavigationPathListProvider();
		}

		/// <summary>
		/// Decides how far alert query search may follow a link. Path items are checked first, and
		/// any forbidding item stops the whole search.
		/// </summary>
		protected override BreakSearchResult BreakSearch(SwisEntityLink link)
		{
			if (link == null)
			{
				throw new ArgumentNullException(nameof(link));
			}

			// This section works similarly with other part of ValteMex Orion system for example Reporting. We are
			// using some metadata to determine if some path can be used. The rule is simple - if there is special
			// flag that forbids navigation deeper on this path, we are trminating - for example InheritanceRelation or
			// metadata reporting="false".
			foreach (var pathItem in link.NavigationPathItems)
			{
				var value = String.Empty;
				// An explicit alerting flag takes precedence over reporting, and the inheritance
				// and cardinality checks only run when neither flag is present. A value that is
				// not "true" or "false" makes bool.Parse throw.
				if (pathItem.Metadata.TryGetValue("alerting", out value))
				{
					if (!bool.Parse(value))
					{
						return BreakSearchResult.Break;
					}
				}
				// this is related to dynamic Topology<->Groups membership alerting
				else if (pathItem.Metadata.TryGetValue("reporting", out value))
				{
					if (!bool.Parse(value))
					{
						return BreakSearchResult.Break;
					}
				}
				else if (pathItem.RelationType == SwisRelationType.InheritanceRelation)
				{
					return BreakSearchResult.Break;
				}
				// Breaking alert search on many-to-one joins. This includes any list-based properties
				else if (pathItem.TargetCardinality.Max != SwisCardinalityType.Single)
				{
					return BreakSearchResult.Break;
				}
			}

			// This section tries to determine if information needed to build this part of Entity Structure was reached
			// and can be used or if it is forbidden.
			var alertingEnabled = IsAlertingEnabled(link);
			// Both flags default to true when their metadata is absent, so a link with no metadata
			// continues the search.
			var alerttingNavigationEnabled = IsAlertingNavigationEnabled(link);

			// There is something wrong if we have not been able to correctly retrieve metadata or if they are invalid.
			if (!alertingEnabled && !alerttingNavigationEnabled)
			{
				return BreakSearchResult.Break;
			}

			// There is a property that is reachable but cannot be selected.
			if (!alertingEnabled)
			{
				return BreakSearchResult.SkipThisAndContinue;
			}

			// There is a property that is not reachable but can be selected.
			if (!alerttingNavigationEnabled)
			{
				return BreakSearchResult.TakeThisAndBreak;
			}

			// Alerting search are not break confitions.
			return BreakSearchResult.Continue;
		}

		private bool IsAlertingEnabled(SwisEntityLink link)
		{
			string value;

			//In this order alerting then reporting according to specification
			if (link.Entity.Metadata.TryGetValue("alerting", out value))
			{
				return bool.Parse(value);
			}

			if (link.Entity.Metadata.TryGetValue("reporting", out value))
			{
				return bool.Parse(value);
			}

			return true;
		}

		private bool IsAlertingNavigationEnabled(SwisEntityLink link)
		{
			string value;

			//In this order alerting then reporting according to specification
			if (link.Entity.Metadata.TryGetValue("alertingNavigation", out value))
			{
				return bool.Parse(value);
			}

			if (link.Entity.Metadata.TryGetValue("reportingNavigation", out value))
			{
				return bool.Parse(value);
			}

			return true;
		}
	}
}
