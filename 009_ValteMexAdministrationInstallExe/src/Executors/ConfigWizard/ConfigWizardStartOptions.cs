namespace ValteMex.Administration.InstallExecutor.Executors.ConfigWizard
{
    /// <summary>
    /// How the configuration wizard is started: silent mode reads its answers from ConfigFile.
    /// </summary>
    public class ConfigWizardStartOptions
    {
        public bool IsSilentMode { get; set; }

        public string ConfigFile { get; set; }

        public bool IsCentralizedUpgrade { get; set; }
    }
}
