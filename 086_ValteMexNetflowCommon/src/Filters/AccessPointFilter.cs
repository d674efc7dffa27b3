/*
 * Describes a filter whose items are integer access point ids. It is not bidirectional and is part
 * of a view definition. It supplies a digits-only pattern, an int.Parse conversion and a name
 * lookup through the names provider to the inherited filter logic. Its titles come from resources,
 * and its prefix is "AP:".
 */
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Common.Filters
{
	public class AccessPointFilter : NetflowFilterWithNameAndIdsBase<int>
	{
		/// <summary>
		/// Digits only and not empty, so int.Parse gets a number.
		/// </summary>
		private const string RegexPattern = @"^\d+$";

		public AccessPointFilter(string newFilterId, IFiltersNameProvider filtersNameProvider)
			: base(newFilterId, filtersNameProvider)
		{ }

		protected override string RegexPatternForOneFilterItem
		{
			get { return RegexPattern; }
		}

		protected override string GetFilterItemName(int filterItem)
		{
			return FiltersNameProvider.GetAccessPointName(filterItem);
		}

		protected override int GetFilterItem(string filterId)
		{
			// A digits-only id beyond the int range, such as 3000000000, still matches the
			// pattern, but int.Parse throws OverflowException on it.
			return int.Parse(filterId);
		}

		public override bool IsViewDefinition
		{
			get { return true; }
		}

		protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
		{
			singleTitle = Resources.NTALIBCODE_FilterName_AccessPoint_Singular;
			pluralTitle = Resources.NTALIBCODE_FilterName_AccessPoint_Plural;
		}

		public override string Prefix
		{
			get { return "AP:"; }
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
