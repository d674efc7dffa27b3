/*
 * Parses an "SP:" filter whose items are free-text security policy names. Each name is shown
 * exactly as stored, without consulting the name provider.
 */
namespace ValteMex.Netflow.Common.Filters
{
	public class SecurityPolicyFilter : NetflowFilterWithNameAndIdsBase<string>
	{
		public SecurityPolicyFilter(string newFilterId, IFiltersNameProvider filtersNameProvider) : base(newFilterId, filtersNameProvider)
		{
		}

		public override string Prefix
		{
			get { return "SP:"; }
		}

		public override bool IsViewDefinition
		{
			get { return false; }
		}

		public override bool IsBidirectional
		{
			get { return false; }
		}

		protected override string RegexPatternForOneFilterItem
		{
			// Accepts any item, so policy names are not limited to digits.
			get { return @"^(.*)$"; }
		}

		protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
		{
			singleTitle = Strings.Resources.Web_SecurityPolicyFilter_SingleTitle;
			pluralTitle = Strings.Resources.Web_SecurityPolicyFilter_PluralTitle;
		}

		protected override string GetFilterItemName(string filterItem)
		{
			// The item text serves as both the ID and the display name.
			return filterItem;
		}

		protected override string GetFilterItem(string filterId)
		{
			return filterId;
		}
	}
}
