/*
 * Describes a non-bidirectional application filter whose string items are either ports with an
 * optional protocol suffix or numeric application ids. Its query properties wrap each item in
 * ApplicationID to classify it. This finds unmonitored entries and separates declared application
 * ids from plain ports.
 */
using System.Collections.Generic;
using System.Linq;
using Resources = ValteMex.Netflow.Strings.Resources;

namespace ValteMex.Netflow.Common.Filters
{
	public class ApplicationFilter : NetflowFilterWithNameAndIdsBase<string>, INetflowApplicationFilter
	{
		/// <summary>
		/// Accepts "-1", or a run of digits with an optional ".T" or ".U". For example, "80.T"
		/// captures port 80 and type T, while "53" captures port 53 with no type.
		/// </summary>
		public const string RegexPattern = @"^((?<port>-1)|((?<port>[0-9]+)(\.(?<type>[TU]))?))$";

		public ApplicationFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
			: base(newFilterID, filtersNameProvider)
		{
		}

		public override bool IsViewDefinition
		{
			get { return true; }
		}

		public override string Prefix
		{
			get { return "A:"; }
		}

		public override bool IsBidirectional
		{
			get
			{
				return false;
			}
		}

		protected override string RegexPatternForOneFilterItem
		{
			get { return RegexPattern; }
		}

		public bool ExistUnknownApplication
		{
			// Parses every item on each read. It returns true if any item is port -1 or the id
			// 100001, which ApplicationID marks as unmonitored.
			get { return Applications.Any(n => new ApplicationID(n).IsUnmonitored); }
		}

		public IEnumerable<string> DeclaredOnlyApplications
		{
			// Keeps only the values above 65535, which ApplicationID stores as ApplicationId
			// rather than Port. For example, "100001" is kept and "80.T" is dropped.
			get { return FilterItems.Where(x => new ApplicationID(x).ApplicationId.HasValue); }
		}

		public IEnumerable<string> DeclaredOnlyApplicationsNames
		{
			get { return FilterNamesFromList(DeclaredOnlyApplications); }
		}

		public IEnumerable<string> Applications
		{
			get { return FilterItems; }
		}

		protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
		{
			singleTitle = Resources.NTALIBCODE_VB1_21;
			pluralTitle = Resources.NTALIBCODE_VB1_22;
		}

		protected override string GetFilterItemName(string filterItem)
		{
			return FiltersNameProvider.GetApplicationName(filterItem);
		}

		protected override string GetFilterItem(string filterId)
		{
			return filterId;
		}
	}
}
