/*
 * Turns a ';'-separated filter string into filter objects. ParseFilterString walks the segments
 * lazily and hands each to CreateFilter. CreateFilter picks a concrete filter type from the first
 * two characters and passes it the whole segment. Unknown prefixes are offered to the derived
 * class through GetFilterInstance, and one it does not handle raises ArgumentException.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Netflow.Common.Filters
{
    public abstract class FiltersParserBase : IFiltersParser
    {
        /// <summary>
        /// Because of yield return, nothing is parsed until the result is enumerated. A constructor
        /// exception surfaces during enumeration at the failing segment, and null results, such as
        /// for "SF", are left out.
        /// </summary>
        public IEnumerable<INetflowFilter> ParseFilterString(string filterString, IFiltersNameProvider filtersNameProvider)
        {
            // Segments too short to carry a type prefix, such as after a trailing ';', are skipped.
            string[] filters = filterString.Split(";".ToCharArray());
            for (int i = 0; i < filters.Length; i++)
            {
                if (filters[i].Length < 2)
                {
                    continue;
                }
                INetflowFilter netflowFilter = CreateFilter(filters[i], filtersNameProvider);
                if (netflowFilter != null)
                {
                    yield return netflowFilter;
                }
            }
        }

        /// <summary>
        /// Only a one-character prefix gets a colon, so "A" becomes "A:" while "L1", "CM" or "A:"
        /// come back unchanged.
        /// </summary>
        public string AddColon(string prefix)
        {
            if (prefix.Length == 1)
            {
                return string.Format("{0}:", prefix);
            }
            return prefix;
        }

        /// <summary>
        /// A colon is always inserted, so prefix must come without one. The value is encoded first;
        /// for example, CreateFilter("D", "mail.example.com", provider) parses
        /// "D:mail.example.com".
        /// </summary>
        public INetflowFilter CreateFilter(string filterPrefix, string filterValue, IFiltersNameProvider filtersNameProvider)
        {
            return CreateFilter(filterPrefix + ":" + FilterUtils.EncodeFilterItem(filterValue), filtersNameProvider);
        }

        protected FiltersParserBase()
        { }

        public INetflowFilter CreateFilter(string filterString, IFiltersNameProvider filtersNameProvider)
        {
            // Upper-casing makes "l1:de" select CountryFilter. A string shorter than two
            // characters makes Substring throw ArgumentOutOfRangeException.
            string filterStringTypePrefix = filterString.Substring(0, 2).ToUpper();
            // Only two characters are compared, so types are told apart by the second one. "IP"
            // goes to IPVersionFilter and "I:" to InterfaceFilter; likewise "AA" and "AP" differ
            // from "A:", and "SC", "SP" and "SF" differ from "S:".
            switch (filterStringTypePrefix)
            {
                case "A:":
                    return new ApplicationFilter(filterString, filtersNameProvider);
                case "AA":
                    return new AdvancedApplicationFilter(filterString, filtersNameProvider);
                case "D:":
                    return new DomainFilter(filterString, filtersNameProvider);
                case "P:":
                    return new ProtocolFilter(filterString, filtersNameProvider);
                case "E:":
                    return new EndpointFilter(filterString, filtersNameProvider);
                case "G:":
                    return new IPAddressGroupFilter(filterString, filtersNameProvider);
                case "L1":
                    return new CountryFilter(filterString, filtersNameProvider);
                case "N:":
                    return new NodeFilter(filterString, filtersNameProvider);
                case "TS":
                    return new TypeOfServiceFilter(filterString, filtersNameProvider);
                case "I:":
                    return new InterfaceFilter(filterString, filtersNameProvider);
                case "FD":
                    return new FlowDirectionFilter(filterString);
                case "CM":
                    return new CBQoSClassMapFilter(filterString, filtersNameProvider);
                case "C:":
                    return new ConversationFilter(filterString, filtersNameProvider);
                case "SF":
                    // This kind yields no filter. ParseFilterString skips the null, but a direct
                    // caller of CreateFilter must handle it.
                    return null;
                case "S:":
                    return new AutonomousSystemFilter(filterString, filtersNameProvider);
                case "SC":
                    return new AutonomousSystemConversationFilter(filterString, filtersNameProvider);
                case "SP":
                    return new SecurityPolicyFilter(filterString, filtersNameProvider);
                case "GC":
                    return new IPAddressGroupsConversationFilter(filterString, filtersNameProvider);
                case "AP":
                    return new AccessPointFilter(filterString, filtersNameProvider);
                case "IP":
                    return new IPVersionFilter(filterString, filtersNameProvider);
            }

            var customFilter = GetFilterInstance(filterStringTypePrefix, filterString);
            if (customFilter!= null) {
                return customFilter;
            }
            throw new ArgumentException("Unknown NetFlowFilter " + filterString, "filterString");
        }

        protected abstract INetflowFilter GetFilterInstance(string prefix, string filterString);
    }
}
