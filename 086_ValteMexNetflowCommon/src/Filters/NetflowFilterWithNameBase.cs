/*
 * Abstract base for named netflow filters. It leaves the ID, item and prefix members to subclasses
 * and itself only builds the readable title. Both title properties ask the subclass for its
 * singular and plural titles, pick one by the number of IDs, and wrap it in an include or exclude
 * format string.
 */
namespace ValteMex.Netflow.Common.Filters
{
    public abstract class NetflowFilterWithNameBase : INetflowFilter
	{
		public abstract bool IsViewDefinition
		{
			get;
		}

		public abstract string FilterID
		{
			get;
		}

		public abstract string[] FilterNames
		{
			get;
		}

		public string FilterTitle
		{
			get
			{
				GetFilterTitleSingleAndPlural(out string filterTitleSingle, out string filterTitlePlural);
				return GetFullFilterTitle(filterTitleSingle, filterTitlePlural);
			}
		}

		public string FilterTitleSimplified
		{
			get
			{
                GetFilterTitleSingleAndPlural(out string filterTitleSingle, out string filterTitlePlural);
				return GetFullFilterTitleSimplified(filterTitleSingle, filterTitlePlural);
			}
		}

		private string GetFullFilterTitle(string filterTitleSingle, string filterTitlePlural)
		{
			// Zero or one ID selects the singular title, and two or more the plural. For example,
			// an exclusive filter with 3 IDs formats NTALIBCODE_VB1_45 with the plural title. A
			// trailing space is always appended.
			return (IsExclusive ? string.Format(Strings.Resources.NTALIBCODE_VB1_45, FilterIDs.Length <= 1 ? filterTitleSingle : filterTitlePlural) : string.Format(Strings.Resources.NTALIBCODE_VB1_46, FilterIDs.Length <= 1 ? filterTitleSingle : filterTitlePlural)) + " ";
		}

		private string GetFullFilterTitleSimplified(string filterTitleSingle, string filterTitlePlural)
		{
			// Uses the same singular or plural choice and trailing space as GetFullFilterTitle,
			// but with the simplified include and exclude format resources.
			return (IsExclusive ? string.Format(Strings.Resources.NTALIBCODE_EXCLUDEDFILTERFORMAT, FilterIDs.Length <= 1 ? filterTitleSingle : filterTitlePlural) : string.Format(Strings.Resources.NTALIBCODE_INCLUDEDFILTERFORMAT, FilterIDs.Length <= 1 ? filterTitleSingle : filterTitlePlural)) + " ";
		}

        protected abstract void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle);

		public abstract string[] FilterIDs
		{
			get;
		}

		public abstract bool IsExclusive
		{
			get;
		}
		public abstract string Prefix
		{
			get;
		}

		public abstract void Include(string[] ids);

		public abstract void Exclude(string[] ids);

		public abstract bool IsBidirectional
        {
            get; 
        }

        public abstract IFiltersNameProvider FiltersNameProvider { get; protected set; }
	}
}
