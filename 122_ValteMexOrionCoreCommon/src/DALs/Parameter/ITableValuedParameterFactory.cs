using System.Collections.Generic;
using System.Data.SqlClient;

namespace ValteMex.Orion.Core.Common.DALs.Parameter;

/// <summary>
/// TItem is contravariant, so a factory for a base type can also serve derived item types.
/// </summary>
public interface ITableValuedParameterFactory<in TItem>
{
    /// <summary>
    /// Creates a table valued parameter containing provided values
    /// </summary>
    SqlParameter CreateParameter(string parameterName, IEnumerable<TItem> values);
}
