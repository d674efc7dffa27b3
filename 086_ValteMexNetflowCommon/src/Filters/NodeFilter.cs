/*
 * Represents a filter on exactly one node, parsed from an "N:" string whose ID must be a positive
 * integer. The parsed number backs NodeID and FilterIDs. GetName turns any numeric ID string into
 * a node name through the name provider.
 */
namespace ValteMex.Netflow.Common.Filters
{
    public class NodeFilter : ValteMex.Netflow.Common.Filters.INetflowSourceFilter
	{
		public NodeFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
		{
			this.FiltersNameProvider = filtersNameProvider;
			// ParseFilterID receives the string by reference, and the value it leaves there is
			// what FilterID later returns. Convert.ToInt64 throws on text that is not a number or
			// that exceeds Int64 range.
			this._nodeID = System.Convert.ToInt64(FilterUtils.ParseFilterID(ref newFilterID, _REGEX_ID, this.Prefix)[0]);

			// The pattern allows only digits, so this check mainly rejects zero, as in "N:0".
			if (this._nodeID <= 0)
			{
				throw new System.ArgumentException("Node ID must be greater than zero.");
			}
			this._filterID = newFilterID;
		}

		private NodeFilter()
		{
		}

		public long NodeID
		{
			get { return this._nodeID; }
		}

		public string FilterID
		{
			get { return this._filterID; }
		}

		public string[] FilterIDs
		{
			// Holds the bare number, without the "N:" prefix.
			get { return new string[] { this._nodeID.ToString() }; }
		}

		public bool IsExclusive
		{
			get { return false; }
		}

		public string Prefix
		{
			get { return "N:"; }
		}

		public void Include(string[] ids)
		{
			throw new System.NotImplementedException("Multiple-node NodeFilters are not supported.");
		}

		public void Exclude(string[] ids)
		{
			throw new System.NotImplementedException("Multiple-node NodeFilters are not supported.");
		}

		public string GetName(string id)
		{
			return this.FiltersNameProvider.LookupNodeName(System.Convert.ToInt64(id));
		}

		public bool IsViewDefinition
		{
			get { return true; }
		}

		public IFiltersNameProvider FiltersNameProvider { get; private set; }

		private const string _REGEX_ID = "^[nN]:\\d+$";
        private readonly string _filterID;
        private readonly long _nodeID;
        
        public bool IsBidirectional
        {
            get { return false; }
        }
	}
}
