/*
 * Holds a filter on exactly one interface, parsed from text such as "I:12". The constructor
 * validates the text through FilterUtils.ParseFilterID, keeps the normalized string as FilterID
 * and converts the id to a long. It then asks FiltersNameProvider for the owning node once, so a
 * null provider fails right there. GetName looks up the interface name anew on each call.
 */
using System;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Common.Filters
{
    public class InterfaceFilter : INetflowSourceFilter, INetflowInterfaceFilter
    {
        public InterfaceFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
        {
            FiltersNameProvider = filtersNameProvider;
            // A bare "12" fails the pattern, is retried as "I:12" and stored in that form. A value
            // beyond the Int64 range makes Convert.ToInt64 throw.
            _interfaceID = Convert.ToInt64(FilterUtils.ParseFilterID(ref newFilterID, _REGEX_ID, Prefix)[0]);
            _filterID = newFilterID;
            _nodeID = FiltersNameProvider.LookupNodeIDFromInterfaceID(_interfaceID);
        }

        private InterfaceFilter() { }

        private const string _REGEX_ID = @"^[iI]:\d+$";

        private readonly string _filterID;
        private readonly long _interfaceID;
        private readonly long _nodeID;

        public IFiltersNameProvider FiltersNameProvider { get; private set; }

        public long InterfaceID
        {
            get { return _interfaceID; }
        }

        public long NodeID
        {
            get { return _nodeID; }
        }

        public bool IsViewDefinition => true;

        public string FilterID
        {
            get { return _filterID; }
        }

        /// <summary>
        /// A new one-element array is built on each read, so callers cannot change the stored id
        /// through it.
        /// </summary>
        public string[] FilterIDs
        {
            get { return new[] { _interfaceID.ToString() }; }
        }

        public bool IsExclusive
        {
            get { return false; }
        }

        public string Prefix
        {
            get { return "I:"; }
        }

        public void Include(string[] ids)
        {
            throw new NotImplementedException("Multiple-interface InterfaceFilters are not supported.");
        }

        public void Exclude(string[] ids)
        {
            throw new NotImplementedException("Multiple-interface InterfaceFilters are not supported.");
        }

        public string GetName(string id)
        {
            return FiltersNameProvider.LookupInterfaceName(Convert.ToInt64(id));
        }

        public bool IsBidirectional => false;
    }
}
