/*
 * Plain record with an id, a name, a last update time in UTC, and parent and child filter text.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
    public class AutoDependency
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public DateTime LastUpdateUTC { get; set; }
        public string ParentFilters { get; set; }
        public string ChildFilters { get; set; }
    }
}
