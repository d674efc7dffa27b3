namespace ValteMex.Packaging.Contract.PostActions.MenuItems
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Generic interface to provide methods for executing/deleting menu items.
    /// </summary>
    public interface IMenuItemsExecutor
    {
        /// <summary>
        /// The return value reports whether creation succeeded.
        /// </summary>
        bool CreateMenuItems(IEnumerable<MenuItem> menuItems);

        /// <summary>
        /// Items are picked by their Guid identifiers.
        /// </summary>
        bool DeleteMenuItems(IEnumerable<Guid> ids);
    }
}
