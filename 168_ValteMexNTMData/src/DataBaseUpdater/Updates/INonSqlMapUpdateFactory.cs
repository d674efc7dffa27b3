using ValteMex.NTM.Common.UpdateScheme;
using System;

namespace ValteMex.NTM.Data.DataBaseUpdater.Updates
{
    /// <summary>
    /// Specifies methods for creating and managing update objects that update database objects that are not managed by SqlMap.
    /// </summary>
    internal interface INonSqlMapUpdateFactory
    {
        /// <summary>
        /// Creates an update instance by name.
        /// </summary>
        /// <param name="name">The name of the update to create.</param>
        /// <returns>An instance of <see cref="IUpdate"/> that corresponds to the specified name.</returns>
        IUpdate Create(string name);

        /// <summary>
        /// Retrieves the <see cref="Type"/> of the update based on its name.
        /// </summary>
        /// <param name="name">The name of the update whose type is needed.</param>
        /// <returns>The <see cref="Type"/> of the update.</returns>
        Type GetTypeByName(string name);
    }
}
