namespace ValteMex.Administration.InstallExecutor.InstallMessages
{
    /// <summary>
    /// The install step that a message comes from.
    /// </summary>
    public enum InstallExecutorType
    {
        MsiExecutor,
        MspExecutor,
        BundleExecutor,
        ExeExecutor,
        ScriptExecutor,
        Downloader,
        ServiceManager,
        ServiceCleanup,
        SwProcessKiller,
        EventLogServiceRestarter,
        CertificateUpdater,
        BetaFileExecutor,
        HaRegistryExecutor,
        InstalledFeaturesPersistenceExecutor,
        OfflineInstallersCopy,
        SbomCopy,
    }
}
