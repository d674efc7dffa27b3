/*
 * Holds a report's name and title as two settable string properties.
 */
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class ReportNameAndTitle
    {
        public string Name { get; set; }
        public string Title { get; set; }
    }
}
