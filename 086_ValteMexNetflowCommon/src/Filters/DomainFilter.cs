/*
 * Describes a filter on domain names with the prefix "D:". Each raw id serves as both the item and
 * its display name, so no FiltersNameProvider lookup is made, and Domains exposes the parsed
 * items.
 */
using System.Collections.Generic;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Common.Filters
{
    public class DomainFilter : NetflowFilterWithNameAndIdsBase<string>
    {
        /// <summary>
        /// Accepts an empty string or names such as "mail.example.com": a label of word characters
        /// or '-' followed by at least one dot-separated part. A single label such as "localhost"
        /// does not match.
        /// </summary>
        private const string regexPattern = @"^([\w-]+(\.\w+)+)*$";

        protected override string RegexPatternForOneFilterItem => regexPattern;

        public DomainFilter(string newFilterID, IFiltersNameProvider filterNameProvider) : base (newFilterID, filterNameProvider)  { }

        public override bool IsViewDefinition => true;

        public override string Prefix => "D:";

        public IEnumerable<string> Domains => FilterItems;

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = Resources.NTALIBCODE_VB1_35;
            pluralTitle = Resources.NTALIBCODE_VB1_36;
        }

        protected override string GetFilterItemName(string filterItem)
        {
            return filterItem;
        }

        protected override string GetFilterItem(string filterId)
        {
            return filterId;
        }

        public override bool IsBidirectional => false;
    }
}
