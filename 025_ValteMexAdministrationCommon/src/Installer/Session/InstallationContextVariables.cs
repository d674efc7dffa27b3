namespace ValteMex.Administration.Common.Installer.Session
{
    /// <summary>
    /// Names of the installer variables kept in <see cref="IInstallerVariablesStore"/>.
    /// </summary>
    public static class InstallationContextVariables
    {
        public const string InstallDirVariableName = "InstallDir";
        public const string LogsDirVariableName = "LogsDir";
        public const string InstallationModeVariableName = "InstallationMode";
        public const string InstallationTypeVariableName = "InstallationType";
        public const string EvalInstallTypeVariableName = "EvalInstallType";
        public const string SilentInstallFlagVariableName = "SilentInstallFlag";
        public const string NoConfigVizardVariableName = "NoConfigVizard";
        public const string PelnovoUrlVariableName = "PelnovoUrl";
        public const string VolumeInstallPathVariableName = "VolumeInstallPath";
        public const string SqlSaPasswordVariableName = "SqlSaPassword";
        public const string SqlAccountNameVariableName = "SqlAccountName";
        public const string SqlCollationVariableName = "SqlCollation";
        public const string SqlDataDirVariableName = "SqlDataDir";
        public const string SqlInstallDirVariableName = "SqlInstallDir";
        public const string UamsTokenVariableName = "UamsToken";
        public const string DismTool = "DismTool";
    }
}
