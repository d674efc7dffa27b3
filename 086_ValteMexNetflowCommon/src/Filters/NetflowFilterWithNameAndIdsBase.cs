/*
 * Shared engine for filters written as a prefix, an optional "~" exclusion marker and a
 * comma-separated item list. The constructor compiles the subclass's per-item pattern, parses the
 * string with filterParserRegex, then checks and decodes each item and stores it in a dictionary
 * keyed by item ID. RebuildFilterId then builds FilterID from that dictionary. Include and Exclude
 * edit the same dictionary and rebuild the ID. FilterIDs, FilterItems and FilterNames all read
 * from it, so their orders correspond.
 */
using System.Linq;

namespace ValteMex.Netflow.Common.Filters
{
	public abstract class NetflowFilterWithNameAndIdsBase<TFilterItem> : NetflowFilterWithNameBase
	{
		/// <summary>
		/// Keys are the item ID strings written back into FilterID; values are the subclass's typed
		/// items from GetFilterItem.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, TFilterItem> filterItems;
		private string filterId;
		private bool exclusive;
		private System.Text.RegularExpressions.Regex filterItemRegex;

        /// <summary>
        /// Calls the abstract RegexPatternForOneFilterItem, and during parsing Prefix and
        /// GetFilterItem, before any subclass constructor body has run. Overrides must therefore
        /// not depend on fields that the subclass sets in its own constructor.
        /// </summary>
        public NetflowFilterWithNameAndIdsBase(string newFilterId, IFiltersNameProvider filtersNameProvider)
		{
			this.FiltersNameProvider = filtersNameProvider;
			this.filterItemRegex = new System.Text.RegularExpressions.Regex(this.RegexPatternForOneFilterItem);
			ParseAndSaveFilterId(newFilterId);
		}

		private void ParseAndSaveFilterId(string inputFilterId)
		{
			this.filterItems = new System.Collections.Generic.Dictionary<string, TFilterItem>();

			System.Text.RegularExpressions.Match match = filterParserRegex.Match(inputFilterId);

			if (!match.Success)
			{
				throw new Common.LocalizedExceptions.ArgumentExceptionLocalized(string.Format(Strings.Resources.NTALIBCODE_VB1_47, inputFilterId));
			}

			System.Text.RegularExpressions.Group prefixGroup = match.Groups["prefix"];
			// A missing prefix is accepted; a present one must equal this.Prefix, ignoring case.
			// For example "p:6" passes for a "P:" filter, but "TS:6" throws.
			if (prefixGroup.Success && !prefixGroup.Value.Equals(this.Prefix, System.StringComparison.OrdinalIgnoreCase))
			{
				throw new Common.LocalizedExceptions.ArgumentExceptionLocalized(
					string.Format(Strings.Resources.NTA_FilterParser_WrongPrefix, inputFilterId, prefixGroup.Value, this.Prefix));
			}

			System.Text.RegularExpressions.Group exclusiveGroup = match.Groups["exclusive"];

			// Only the presence of "~" matters; it switches the filter from include to exclude, as
			// reported by IsExclusive.
			this.exclusive = exclusiveGroup.Success;

			System.Text.RegularExpressions.Group itemGroup = match.Groups["item"];
			if (!itemGroup.Success)
			{
				throw new Common.LocalizedExceptions.ArgumentExceptionLocalized(
					string.Format(Strings.Resources.NTA_FilterParser_NoItems, inputFilterId));
			}

			foreach (System.Text.RegularExpressions.Capture itemCapture in itemGroup.Captures)
			{
				string itemValue = itemCapture.Value;
				string filterItemId = FilterUtils.DecodeFilterItem(itemValue);
				string encodedFilterItemId = FilterUtils.EncodeFilterItem(filterItemId);
				// If decoding and then re-encoding does not give back the raw text, the raw text
				// is rejected when it contains ':' or '~' and otherwise used unchanged.
				if (!encodedFilterItemId.Equals(itemValue))
				{
					if (itemValue.IndexOfAny(new[] { ':', '~' }) > -1)
					{
						throw new Common.LocalizedExceptions.ArgumentExceptionLocalized(
							string.Format(Strings.Resources.NTA_FilterParser_FilterItemIsNotEncoded, itemValue,
							              encodedFilterItemId));
					}

					// Use the item as is - the decoded and encoded version differ
					filterItemId = itemValue;
				}

				this.AddFilterItem(filterItemId);
			}

			RebuildFilterId();
		}

		private void AddFilterItem(string filterItemId)
		{

			// The same subclass pattern checks both parsed items and the ids passed to Include.
			if (!this.filterItemRegex.IsMatch(filterItemId))
			{
				throw new Common.LocalizedExceptions.ArgumentExceptionLocalized(string.Format(Strings.Resources.NTA_FilterParser_WrongItemFormat, this.FilterID, filterItemId, this.RegexPatternForOneFilterItem));
			}

			// A duplicate ID is ignored silently, so including an existing ID leaves the
			// dictionary unchanged.
			if (!this.filterItems.ContainsKey(filterItemId))
			{
				TFilterItem filterItem = GetFilterItem(filterItemId);
				string finalFilterId = this.GetFinalFilterId(filterItem, filterItemId);
				this.filterItems[finalFilterId] = filterItem;
			}
		}

        /// <summary>
        /// By default the incoming ID becomes the key; an override can store the item under a
        /// different key.
        /// </summary>
        protected virtual string GetFinalFilterId(TFilterItem item, string originalFilterId)
        {
            return originalFilterId;
        }

        private void RemoveFilterItem(string filterItemId)
		{
			this.filterItems.Remove(filterItemId);
		}

		public sealed override string FilterID
		{
			get { return this.filterId; }
		}

        public System.Collections.Generic.IEnumerable<TFilterItem> FilterItems { get { return this.filterItems.Values; } }

        public sealed override string[] FilterNames
		{
			get
			{
                return FilterNamesFromList(this.FilterItems);
			}
		}

        /// <summary>
        /// Builds the list once and maps each item through GetFilterItemName by position, so when
        /// given FilterItems the names line up with FilterIDs.
        /// </summary>
        protected string[] FilterNamesFromList(System.Collections.Generic.IEnumerable<TFilterItem> filterItemsEnumerable)
        {
            System.Collections.Generic.List<TFilterItem> filterItemsList = filterItemsEnumerable.ToList();
            string[] filterItemNames = new string[filterItemsList.Count];
            for (int i = 0; i < filterItemsList.Count; i++)
            {
                filterItemNames[i] = this.GetFilterItemName(filterItemsList.ElementAt(i));
            }
            return filterItemNames;
        }

		public sealed override string[] FilterIDs
		{
			get { return this.filterItems.Keys.ToArray(); }
		}

		public sealed override bool IsExclusive
		{
			get { return this.exclusive; }
		}

		public sealed override void Include(string[] ids)
		{
			foreach (string id in ids)
			{
				AddFilterItem(id);
			}
			this.RebuildFilterId();
		}

		public sealed override void Exclude(string[] ids)
		{
			foreach (string id in ids)
			{
				RemoveFilterItem(id);
			}
			this.RebuildFilterId();
		}

        protected abstract string RegexPatternForOneFilterItem { get; }

        protected abstract string GetFilterItemName(TFilterItem filterItem);

        protected abstract TFilterItem GetFilterItem(string filterId);

		private void RebuildFilterId()
		{
			System.Text.StringBuilder newFilterIdBuilder = new System.Text.StringBuilder(this.Prefix);
			string separator = string.Empty;
			// For example, prefix "P:", exclusive, with keys "6" and "17" gives "P:~" followed by
			// the two encoded keys joined by a comma. The separator starts empty, so no leading
			// comma is written.
			if (this.exclusive)
			{
				newFilterIdBuilder.Append("~");
			}
			foreach (string itemKey in this.filterItems.Keys)
			{
				string escapedItem = FilterUtils.EncodeFilterItem(itemKey);

				newFilterIdBuilder.Append(separator).Append(escapedItem);
				separator = ",";
			}

			filterId = newFilterIdBuilder.ToString();
		}

		/// <summary>
		/// Captures an optional prefix ending in a colon, an optional "~", then comma-separated
		/// items that are either double-quoted or bare text. Every item capture lands in the "item"
		/// group.
		/// </summary>
		private static System.Text.RegularExpressions.Regex filterParserRegex = new System.Text.RegularExpressions.Regex("^(?<prefix>.*:)?(?<exclusive>~)?(?:\"(?<item>(?:\"\"|[^\"\\f\\r])*)\"|(?<item>[^,\\f\\r\"]*))(?:,(?:[ \\t]*\"(?<item>(?:\"|[^\"\"\\f\\r])*)\"|(?<item>[^,\\f\\r\"]*)))*$");

		public sealed override IFiltersNameProvider FiltersNameProvider { get; protected set; }
	}
}
