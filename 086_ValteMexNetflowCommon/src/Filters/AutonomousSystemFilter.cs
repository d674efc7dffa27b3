/*
 * Describes a filter on single autonomous system numbers with the prefix "S:". Each raw id is kept
 * unchanged as the item and is named by looking the number up through FiltersNameProvider.
 */
using System;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Common.Filters
{
    public class AutonomousSystemFilter : NetflowFilterWithNameAndIdsBase<string>
    {
        /// <summary>
        /// Only a run of digits is accepted, such as "65001".
        /// </summary>
        private const string regedPattern = @"^\d+$";

        protected override string RegexPatternForOneFilterItem => regedPattern;

        public AutonomousSystemFilter(string newFilterID, IFiltersNameProvider filtersNameProvider) : base(newFilterID, filtersNameProvider) { }

        public override bool IsViewDefinition => true;

        public override string Prefix => "S:";

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = Resources.NTALIBCODE_VB1_27;
            pluralTitle = Resources.NTALIBCODE_VB1_28;
        }

        protected override string GetFilterItemName(string filterItem)
        {
            // The pattern allows digits of any length, so Convert.ToInt32 throws for a number
            // beyond the Int32 range.
            return FiltersNameProvider.GetAutonomousSystemName(Convert.ToInt32(filterItem));
        }

        protected override string GetFilterItem(string filterId)
        {
            return filterId;
        }

        public override bool IsBidirectional => false;
    }
}
