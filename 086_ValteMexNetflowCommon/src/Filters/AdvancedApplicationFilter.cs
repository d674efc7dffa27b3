/*
 * Describes a non-bidirectional view filter whose items are advanced application ids. The ids are
 * kept as strings and are never parsed. It supplies a digit pattern, a pass-through conversion and
 * a name lookup to the inherited filter logic, and marks itself with the "AA:" prefix.
 */
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Common.Filters
{
	public class AdvancedApplicationFilter : NetflowFilterWithNameAndIdsBase<string>
	{
		/// <summary>
		/// The star also accepts an empty id, and no length or range limit applies, because ids are
		/// never converted to numbers.
		/// </summary>
		private const string RegexPattern = @"^(\d*)$";

		public AdvancedApplicationFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
			: base(newFilterID, filtersNameProvider)
		{
		}

		protected override string RegexPatternForOneFilterItem
		{
			get { return RegexPattern; }
		}

		protected override string GetFilterItemName(string filterItem)
		{
			return FiltersNameProvider.GetAdvancedApplicationName(filterItem);
		}

		protected override string GetFilterItem(string filterId)
		{
			// Returns the id unchanged, so "007" and "7" stay distinct items.
			return filterId;
		}

		public override bool IsViewDefinition
		{
			get { return true; }
		}

		protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
		{
			singleTitle = Resources.NTALIBCODE_FilterName_AdvancedApplication_Singular;
			pluralTitle = Resources.NTALIBCODE_FilterName_AdvancedApplication_Plural;
		}

		public override string Prefix
		{
			get { return "AA:"; }
		}

		public override bool IsBidirectional
		{
			get
			{
				return false;
			}
		}
	}
}
