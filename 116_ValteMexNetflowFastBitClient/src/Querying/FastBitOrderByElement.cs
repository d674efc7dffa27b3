/*
 * Pairs a column alias with a sort direction and renders them as an ORDER BY term, for example
 * "bytes DESC". The direction defaults to ascending. The alias is given directly or taken from a
 * select element when the object is built.
 */
namespace ValteMex.Netflow.FastBit.Client.Querying
{
    public class FastBitOrderByElement
    {
        public enum OrderBy
        {
            Asc,
            Desc
        }

        public FastBitOrderByElement(string columnAlias, OrderBy order = OrderBy.Asc)
        {
            this.ColumnAlias = columnAlias;
            this.Order = order;
        }

        public FastBitOrderByElement(FastBitSelectElement selectElement, OrderBy order = OrderBy.Asc)
        {
            // Only the alias is copied, so later changes to the select element do not affect this
            // element.
            this.ColumnAlias = selectElement.ColumnAlias;
            this.Order = order;
        }

        public string ColumnAlias { get; private set; }

        public OrderBy Order { get; private set; }

        public override string ToString()
        {
            // Renders the alias followed by ASC or DESC; an alias "bytes" with Desc gives "bytes
            // DESC".
            return string.Format("{0} {1}",
                this.ColumnAlias,
                this.Order == OrderBy.Asc ? "ASC" : "DESC");
        }
    }
}
