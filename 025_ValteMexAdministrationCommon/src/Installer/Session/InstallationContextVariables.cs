namespace ValteMex.Administration.Common.Installer.Session
{
    /// <summary>
    /// Names of the installer variables kept in <see cref="IInstallerVariablesStore"/>.
    /// </summary>
    public static class InstallationContextVariables
    {
        public const string InstallDirVariableName = "InstallDir";
    }
}
