/*
 * Runs the menu items update for packages from an UpdateMenuItemsContext, logging a start message
 * through the shared static logger.
 */
namespace ValteMex.Packaging.Core.PostActions.MenuItems
{
    using ValteMex.Logging;

    public class MenuItemsManager
    {
        private static  Log log = new Log();

        public void UpdateMenuItems(UpdateMenuItemsContext updateMenuItemsContext)
        {
            log.Info("Starting menu items update for packages ...");
        }
    }
}
