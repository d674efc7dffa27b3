/*
 * Describes a filter on country codes with the prefix "L1:". Each raw id is kept unchanged as the
 * item and is named through FiltersNameProvider.GetCountryName.
 */
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Common.Filters
{
    public class CountryFilter : NetflowFilterWithNameAndIdsBase<string>
    {
        /// <summary>
        /// Accepts an empty string or a run of two-character groups. Their characters come from the
        /// class's set: A-Z, digits, '-', '(', ')' and '|'. An odd-length id such as "USA" or a
        /// lower-case one does not match.
        /// </summary>
        private const string regexPattern = @"^([(\-)|(A-Z)|(0-9)]{2})*$";

        protected override string RegexPatternForOneFilterItem => regexPattern;

        public CountryFilter(string newFilterID, IFiltersNameProvider filtersNameProvider) : base(newFilterID, filtersNameProvider) { }

        public override bool IsViewDefinition => true;

        public override string Prefix => "L1:";

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = Resources.NTALIBCODE_VB1_33;
            pluralTitle = Resources.NTALIBCODE_VB1_34;
        }

        protected override string GetFilterItemName(string filterItem)
        {
            return FiltersNameProvider.GetCountryName(filterItem);
        }

        protected override string GetFilterItem(string filterId)
        {
            return filterId;
        }

        public override bool IsBidirectional => false;
    }
}
