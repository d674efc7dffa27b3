namespace ValteMex.Orion.Diagnostics.WebApi.Models
{
    /// <summary>
    /// Paging, search, type filter and sorting of the object list, as the web page's list sends them
    /// (its JSON names).
    /// </summary>
    public class PagingParameters
    {
        public string searchTerm { get; set; }

        public int skip { get; set; }

        public int top { get; set; }

        public Filters filters { get; set; } = new Filters();

        public Sorting sorting { get; set; } = new Sorting();

        public class Filters
        {
            public FilterType filterType { get; set; } = new FilterType();
        }

        public class FilterType
        {
            public Checkboxes checkboxes { get; set; } = new Checkboxes();
        }

        public class Checkboxes
        {
            public Checkbox server { get; set; } = new Checkbox();

            public Checkbox node { get; set; } = new Checkbox();
        }

        public class Checkbox
        {
            public bool @checked { get; set; }
        }

        public class Sorting
        {
            public SortBy sortBy { get; set; } = new SortBy();

            public string direction { get; set; }
        }

        public class SortBy
        {
            public string id { get; set; }
        }
    }
}
