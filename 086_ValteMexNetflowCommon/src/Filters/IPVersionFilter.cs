/*
 * Represents a single IP-version choice (IPv4, IPv6 or both) as a netflow filter, parsed from an
 * "IPV:" string or given directly as a Type value. The chosen value drives both the ID text, built
 * by GetFilterTypeString, and the display title from GetTitle, so FilterID reads "IPV:4", "IPV:6"
 * or "IPV:Both". The helper extension tests whether one flag value covers another.
 */
namespace ValteMex.Netflow.Common.Filters
{
    public class IPVersionFilter : ValteMex.Netflow.Common.Filters.INetflowFilter
    {
        /// <summary>
        /// Runs the string constructor first, then sets the name provider, which that constructor
        /// leaves null.
        /// </summary>
        public IPVersionFilter(string stringFilter, IFiltersNameProvider filtersNameProvider)
            : this(stringFilter)
        {
            this.FiltersNameProvider = filtersNameProvider;
        }

        public IPVersionFilter(Type type)
        {
            this.IPVersion = type;
        }

        public IPVersionFilter(string stringFilter)
        {
            FiltersNameProvider = null;

            // Only the first element of the parse result is used. The comparisons below ignore
            // case, and any value other than "4" or "6" falls through to Both.
            string ipVersion = FilterUtils.ParseFilterID(ref stringFilter, REGEX_ID, Prefix)[0];

            if (string.Compare(ipVersion, IPv4FilterID, System.StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                this.IPVersion = Type.IPv4;
            }
            else if (string.Compare(ipVersion, IPv6FilterID, System.StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                this.IPVersion = Type.IPv6;
            }
            else
            {
                this.IPVersion = Type.Both;
            }
        }

        private const string REGEX_ID = "[IPV:](([4])|([6])|([Bb][Oo][Tt][Hh]))";

        /// <summary>
        /// Both is the bitwise union of IPv4 and IPv6 (0x01 | 0x02 = 0x03), which is what Contains
        /// relies on.
        /// </summary>
        [System.Flags]
        public enum Type
        {
            IPv4 = 0x01,
            IPv6 = 0x02,
            Both = 0x03
        }

        private static readonly string IPv4FilterID = "4";
        private static readonly string IPv6FilterID = "6";
        private static readonly string IPBothFilterID = "Both";

        public IFiltersNameProvider FiltersNameProvider { get; protected set; }
        public Type IPVersion { get; }

        /// <summary>
        /// Any value other than IPv4 or IPv6, including Both or an undefined combination, gets the
        /// Both title.
        /// </summary>
        public static string GetTitle(Type type)
        {
            switch (type)
            {
                case Type.IPv4:
                    return Strings.Resources.IPVersion_IPv4;
                case Type.IPv6:
                    return Strings.Resources.IPVersion_IPv6;
                default:
                    return Strings.Resources.IPVersion_Both;
            }
        }

        public string FilterID => this.Prefix + GetFilterTypeString();

        public string[] FilterNames => new string[] {GetTitle(this.IPVersion)};

        private string GetFilterTypeString()
        {
            switch (this.IPVersion)
            {
                case Type.IPv4:
                    return IPv4FilterID;
                case Type.IPv6:
                    return IPv6FilterID;
                default:
                    return IPBothFilterID;
            }
        }

        public bool IsViewDefinition => false;

        public string GetName(string id)
        {
            throw new System.NotImplementedException();
        }

        protected void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = pluralTitle = Strings.Resources.NTALIBCODE_IPVERSION;
        }

        /// <summary>
        /// Unlike FilterID, this holds the bare version text without the "IPV:" prefix.
        /// </summary>
        public string[] FilterIDs => new string[] { GetFilterTypeString() };

        public bool IsExclusive => false;

        public string Prefix => "IPV:";

        public void Include(string[] ids)
        {
            throw new System.NotImplementedException();
        }

        public void Exclude(string[] ids)
        {
            throw new System.NotImplementedException();
        }

        public bool IsBidirectional => false;
    }

    public static class IPVersionFilterHelper
    {
        /// <summary>
        /// True when every bit of compareTo is set in ipVersion. For example, Both.Contains(IPv4)
        /// gives (3 &amp; 1) == 1, which is true, while IPv4.Contains(Both) gives (1 &amp; 3) = 1,
        /// not 3, so it is false.
        /// </summary>
        public static bool Contains(this IPVersionFilter.Type ipVersion, IPVersionFilter.Type compareTo)
        {
            return (ipVersion & compareTo) == compareTo;
        }
    }
}
