/*
 * Parses a "TS:" filter into digit-only type-of-service values held by the shared base class. Each
 * value is named through the name provider's type-of-service lookup. Items stay as the parsed
 * strings, so TypesOfService yields the values that FilterIDs lists.
 */
namespace ValteMex.Netflow.Common.Filters
{
	public class TypeOfServiceFilter : NetflowFilterWithNameAndIdsBase<string>
	{
		public TypeOfServiceFilter(string newFilterID, IFiltersNameProvider filtersNameProvider) : base(newFilterID, filtersNameProvider)
		{
		}

		public override bool IsViewDefinition
		{
			get { return true; }
		}

		public override string Prefix
		{
			get { return "TS:"; }
		}

		public override bool IsBidirectional
		{
			get{ return false;}
		}

	    private const string regexPattern = "^\\d+$";
		protected override string RegexPatternForOneFilterItem
		{
			get { return regexPattern; }
		}

		public System.Collections.Generic.IEnumerable<string> TypesOfService {get { return this.FilterItems; }}

		protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
		{
			singleTitle = Strings.Resources.NTALIBCODE_VB1_43;
			pluralTitle = Strings.Resources.NTALIBCODE_VB1_44;
		}

		protected override string GetFilterItemName(string filterItem)
		{
			// This is the only Int32 conversion, so a digit run beyond Int32 range passes parsing
			// but throws OverflowException once names are read.
			return this.FiltersNameProvider.GetTypeOfServiceName(System.Convert.ToInt32(filterItem));
		}

		protected override string GetFilterItem(string filterId)
		{
			return filterId;
		}
	}
}
