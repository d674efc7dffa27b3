/*
 * Context for a menu items update. CreateDefault accepts the state file, the committed and
 * prepared task directories, the variables and a menu items executor, and returns a new context.
 */
namespace ValteMex.Packaging.Core.PostActions.MenuItems
{
    using ValteMex.Packaging.Contract.PostActions.MenuItems;
    using System.Collections.Generic;

    public sealed class UpdateMenuItemsContext
    {
        public static UpdateMenuItemsContext CreateDefault(
            string currentStateFile,
            string committedTasksPath,
            string preparedTasksPath,
            IDictionary<string, string> variables,
            IMenuItemsExecutor menuItemsExecutor)
        {
            return new UpdateMenuItemsContext();
        }
    }
}
