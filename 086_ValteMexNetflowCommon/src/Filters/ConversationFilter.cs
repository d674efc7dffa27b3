/*
 * Describes a filter on pairs of IP endpoints with the prefix "C:". GetFilterItem splits a raw id
 * on '-' and normalizes each side through FilterUtils.CreateIPAddressFromFilter. GetFilterItemName
 * shows both sides as host names from FiltersNameProvider inside one localized format.
 */
using System;
using System.Collections.Generic;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Common.Filters
{
    public class ConversationFilter : NetflowFilterWithNameAndIdsBase<KeyValuePair<string, string>>
    {
        public ConversationFilter(string newFilterID, IFiltersNameProvider filtersNameProvider) : base(newFilterID, filtersNameProvider) { }

        public override bool IsViewDefinition => true;

        public override string Prefix => "C:";

        protected override string RegexPatternForOneFilterItem => string.Empty;

        public IEnumerable<KeyValuePair<string, string>> Conversations => FilterItems;

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = Resources.NTALIBCODE_VB1_31;
            pluralTitle = Resources.NTALIBCODE_VB1_32;
        }

        protected override string GetFilterItemName(KeyValuePair<string, string> filterItem)
        {
            return string.Format(Resources.NTALIBCODE_VB1_23,
                FiltersNameProvider.GetHostname(new NetflowIPAddress(filterItem.Key)),
                FiltersNameProvider.GetHostname(new NetflowIPAddress(filterItem.Value))
            );
        }

        protected override KeyValuePair<string, string> GetFilterItem(string filterId)
        {
            // Only the first two parts are used. A side that is not a valid address filter makes
            // CreateIPAddressFromFilter throw ArgumentException, and an id without '-' fails on
            // ips[1]. Each side is stored as the address's ToString text, not as typed.
            string[] ips = filterId.Split('-');
            return new KeyValuePair<string, string>(
                FilterUtils.CreateIPAddressFromFilter(ips[0]).ToString(), 
                FilterUtils.CreateIPAddressFromFilter(ips[1]).ToString()
            );
        }

        public override bool IsBidirectional => false;
    }
}
