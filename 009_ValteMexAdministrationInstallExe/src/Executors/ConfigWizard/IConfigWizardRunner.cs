namespace ValteMex.Administration.InstallExecutor.Executors.ConfigWizard
{
    /// <summary>
    /// Starts the configuration wizard after an installation, at once or at the next start.
    /// </summary>
    public interface IConfigWizardRunner
    {
        void Run();

        void Run(ConfigWizardStartOptions options);

        void ScheduleRun();

        bool IsCwInitiated();
    }
}
