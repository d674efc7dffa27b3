/*
 * Parses a "P:" filter into digit-only protocol numbers held by the shared base class. Each number
 * is named through the name provider's protocol lookup. Items stay as the parsed strings, so
 * Protocols yields the values that FilterIDs lists.
 */
namespace ValteMex.Netflow.Common.Filters
{
	public class ProtocolFilter : NetflowFilterWithNameAndIdsBase<string>
	{
		public ProtocolFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
			: base(newFilterID, filtersNameProvider)
		{
		}

        private const string regexPattern = "^\\d+$";
        protected override string RegexPatternForOneFilterItem 
        {
            get { return regexPattern; }
        }

		public System.Collections.Generic.IEnumerable<string> Protocols { get { return this.FilterItems;}}

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = Strings.Resources.NTALIBCODE_VB1_41;
            pluralTitle = Strings.Resources.NTALIBCODE_VB1_42;
        }

        protected override string GetFilterItemName(string filterItem)
		{
			// The item is converted only here, so a digit run beyond Int32 range is accepted at
			// parse time but throws OverflowException when FilterNames is read.
			return this.FiltersNameProvider.GetProtocolName(System.Convert.ToInt32(filterItem));
		}

		protected override string GetFilterItem(string filterId)
		{
			return filterId;
		}

        public override bool IsViewDefinition { get { return true;} }
        public override string Prefix { get { return "P:"; } }
        public override bool IsBidirectional { get { return false; } }
	}
}
