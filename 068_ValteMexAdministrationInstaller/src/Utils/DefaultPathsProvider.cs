/*
 * Holds the folder name "SqlExpress" as the default SQL Express path.
 */
namespace ValteMex.Administration.Installer.Utils
{
    public static class DefaultPathsProvider
    {
        public static readonly string SqlExpressInstallPath = "SqlExpress";
    }
}
