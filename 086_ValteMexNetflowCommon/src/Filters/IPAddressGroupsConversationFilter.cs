/*
 * Parses a "GC:" filter whose items each name a pair of IP address groups, written as two digit
 * runs joined by a hyphen, and renders every pair as one name built from both group names. The
 * base class keeps the raw "A-B" string as the dictionary key and the split pair as the value, so
 * ConversationGroups yields pairs in the same order as FilterIDs.
 */
namespace ValteMex.Netflow.Common.Filters
{
	public class IPAddressGroupsConversationFilter : NetflowFilterWithNameAndIdsBase<System.Collections.Generic.KeyValuePair<string, string>>
	{
		public IPAddressGroupsConversationFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
			: base(newFilterID, filtersNameProvider)
		{
		}

        /// <summary>
        /// The pattern requires exactly one hyphen between two digit runs, so the split in
        /// GetFilterItem always yields two parts; for example "3-7" becomes Key "3" and Value "7".
        /// </summary>
        private const string regexPattern = "^(\\d+)-(\\d+)$";
		protected override string RegexPatternForOneFilterItem
		{
			get { return regexPattern; }
		}

		protected override string GetFilterItemName(System.Collections.Generic.KeyValuePair<string, string> filterItem)
		{
			return string.Format(Strings.Resources.NTALIBCODE_VB1_23, this.FiltersNameProvider.GetIPAddressGroupName(System.Convert.ToInt32(filterItem.Key)), this.FiltersNameProvider.GetIPAddressGroupName(System.Convert.ToInt32(filterItem.Value)));
		}

		protected override System.Collections.Generic.KeyValuePair<string, string> GetFilterItem(string filterId)
		{
            string[] ids = filterId.Split('-');
            return new System.Collections.Generic.KeyValuePair<string, string>(ids[0], ids[1]);
		}

		public override bool IsViewDefinition
		{
			get { return true; }
		}

		protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
		{
			singleTitle = Strings.Resources.IPAddressGroupsConversationFilterSingleTitle;
			pluralTitle = Strings.Resources.IPAddressGroupsConversationFilterPluralTitle;
		}

		public override string Prefix
		{
			get { return "GC:"; }
		}

		/// <summary>
		/// Direction matters here: "3-7" and "7-3" are different keys, so they are stored as two
		/// separate items.
		/// </summary>
		public override bool IsBidirectional
		{
			get{ return false;}
		}

		public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> ConversationGroups
		{
			get { return this.FilterItems; }
		}
	}
}
