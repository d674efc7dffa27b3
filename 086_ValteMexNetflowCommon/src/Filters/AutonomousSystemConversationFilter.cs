/*
 * Describes a filter on pairs of autonomous system numbers written as "first-second", with the
 * prefix "SC:". GetFilterItem splits each raw id into a key/value pair, and Conversations exposes
 * those pairs. GetFilterItemName builds a display name by looking up both numbers through
 * FiltersNameProvider and placing them in one localized format.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Common.Filters
{
    public class AutonomousSystemConversationFilter : NetflowFilterWithNameAndIdsBase<KeyValuePair<string, string>>
    {
        /// <summary>
        /// Accepts an empty string or a run of "digits-digits" groups, such as "64512-65001".
        /// </summary>
        private const string regexPattern = @"^((\d+)-(\d+))*$";

        protected override string RegexPatternForOneFilterItem => regexPattern;

        public AutonomousSystemConversationFilter(string newFilterID, IFiltersNameProvider filtersNameProvider) : base (newFilterID, filtersNameProvider) { }

        public override bool IsViewDefinition => true;

        public override string Prefix => "SC:";

        public IEnumerable<KeyValuePair<string, string>> Conversations => FilterItems;

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = Resources.NTALIBCODE_VB1_25;
            pluralTitle = Resources.NTALIBCODE_VB1_26;
        }

        protected override string GetFilterItemName(KeyValuePair<string, string> filterItem)
        {
            // Both sides pass through Convert.ToInt32, so a non-numeric or out-of-range number
            // throws before any name is looked up.
            return string.Format(Resources.NTALIBCODE_VB1_23,
                FiltersNameProvider.GetAutonomousSystemName(Convert.ToInt32(filterItem.Key)),
                FiltersNameProvider.GetAutonomousSystemName(Convert.ToInt32(filterItem.Value))
            );
        }

        protected override KeyValuePair<string, string> GetFilterItem(string filterId)
        {
            // For "64512-65001" this yields the pair ("64512", "65001"). Parts after the second
            // are ignored, and an id without '-' leaves one part, so ips[1] throws.
            string[] ips = filterId.Split('-');
            return new KeyValuePair<string, string>(ips[0], ips[1]);
        }

        public override bool IsBidirectional => false;
    }
}
