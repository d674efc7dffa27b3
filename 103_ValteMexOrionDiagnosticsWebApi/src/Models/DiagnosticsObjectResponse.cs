using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Diagnostics.WebApi.Models
{
    /// <summary>
    /// One page of diagnostics objects and the number of all objects that match.
    /// </summary>
    public class DiagnosticsObjectResponse
    {
        public DiagnosticsObjectResponse(IEnumerable<DiagnosticsObject> items, int totalRows)
        {
            Items = items.ToList();
            TotalRows = totalRows;
        }

        public IList<DiagnosticsObject> Items { get; }

        public int TotalRows { get; }
    }
}
