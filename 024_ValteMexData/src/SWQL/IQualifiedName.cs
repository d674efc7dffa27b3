/*
 * Multi-part name held as a Prefix chain ending in Name, also available as Components, as FullName
 * and as a Levels count.
 */
using System.Collections.Generic;

namespace ValteMex.Data.SWQL
{
    public interface IQualifiedName
    {
        IQualifiedName Prefix { get; }

        string Name { get; }

        string FullName { get; }

        IEnumerable<string> Components { get; }

        int Levels { get; }
    }
}
