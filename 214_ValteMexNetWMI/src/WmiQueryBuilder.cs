using System.Management;

namespace ValteMex.Net.WMI
{
    /// <summary>
    /// Builds WQL select queries.
    /// </summary>
    public static class WmiQueryBuilder
    {
        public static SelectQuery GetSelectQuery(string className, string[] properties)
        {
            return new SelectQuery(className, null, properties);
        }
    }
}
