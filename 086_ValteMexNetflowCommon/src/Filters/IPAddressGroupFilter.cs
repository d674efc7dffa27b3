/*
 * Parses a "G:" filter string into digit-only item strings held by the shared base class. Each
 * item becomes a display name through the name provider's group lookup by integer ID. Items stay
 * as the parsed strings, so Groups yields the same values that FilterIDs lists.
 */
namespace ValteMex.Netflow.Common.Filters
{
	public class IPAddressGroupFilter : NetflowFilterWithNameAndIdsBase<string>
	{
		public IPAddressGroupFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
			: base(newFilterID, filtersNameProvider)
		{
		}

		public override bool IsViewDefinition
		{
			get { return true; }
		}

		public override string Prefix
		{
			get { return "G:"; }
		}

		public override bool IsBidirectional
		{
			get { return false; }
		}

	    /// <summary>
	    /// Each item must be one or more digits; anything else makes the base constructor or
	    /// Include throw.
	    /// </summary>
	    private const string regexPattern = "^\\d+$";
        protected override string RegexPatternForOneFilterItem
        {
            get { return regexPattern; }
        }

		public System.Collections.Generic.IEnumerable<string> Groups
        {
            get { return this.FilterItems; }
        }

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = Strings.Resources.NTALIBCODE_VB1_39;
            pluralTitle = Strings.Resources.NTALIBCODE_VB1_40;
        }

        protected override string GetFilterItemName(string filterItem)
        {
            // The item is converted to Int32 only here, so a digit run beyond Int32 range passes
            // validation but throws OverflowException when names are read.
            return this.FiltersNameProvider.GetIPAddressGroupName(System.Convert.ToInt32(filterItem));
        }

        protected override string GetFilterItem(string filterId)
        {
            return filterId;
        }
	}
}
