namespace ValteMex.Packaging.Core
{
    /// <summary>
    /// Specifies the action performed on a package when it is uninstalled.
    /// </summary>
    public enum UninstallAction
    {
        /// <summary>
        /// Default behavior.
        /// </summary>
        Default,

        /// <summary>
        /// Keeps the package installed during the provider's uninstallation process.
        /// </summary>
        Keep,
    }
}
