namespace ValteMex.Packaging.Contract
{
    /// <summary>
    /// Represents the kind of operation in progress
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// Operations come in started and finished pairs, such as Installing then Installed.
        /// </summary>
        Initializing,
        Initialized,
        /// <summary>
        /// Loading operation been started.
        /// </summary>
        Loading,
        /// <summary>
        /// Loading finished successfully.
        /// </summary>
        Loaded,
        Analyzing,
        Analyzed,
        Verifying,
        Verified,
        Uninstalling,
        Uninstalled,
        Modifying,
        Modified,
        Repairing,
        Repaired,
        Installing,
        Installed,
        Committing,
        Committed,
        /// <summary>
        /// One package's files removed, replaced or deployed (step reports of a data pack deployment).
        /// </summary>
        Uninstall,
        Modify,
        Install,
        /// <summary>
        /// Website files of one committed or prepared task removed or copied.
        /// </summary>
        WebsiteCommittedTask,
        WebsitePreparedTask,
    };

    /// <summary>
    /// A Progress Reporter manages information communications
    /// </summary>
    public interface IProgressReporter
    {
        /// <summary>
        /// Called to notify progress based on steps.
        /// </summary>
        /// <param name="operation">What type of operation is in progress?</param>
        /// <param name="item">What specific item is being processed by the <paramref name="operation"/>?</param>
        /// <param name="currentZeroBased">Items are conceptually mapped on a zero-based index, where this is the current item in the sequence.</param>
        /// <param name="numSteps">
        /// Total number of items.
        /// <para/>
        /// For example, calling this function with <paramref name="currentZeroBased"/> 0 and <paramref name="numSteps"/> 4 means
        /// the report has been asked to be at 0/4 (0%) completed. Calling this function with <paramref name="currentZeroBased"/> 4
        /// and <paramref name="numSteps"/> 5 means the report has been asked to be at 4/5 (80%) completed. Calling this function
        /// with <paramref name="currentZeroBased"/> 0 and <paramref name="numSteps"/> 0 means there's a single operation to report
        /// the status on, but it is not known what exact (or approximate) completion ratio to use.
        /// </param>
        void OnProgress(OperationType operation, string item, int currentZeroBased, int numSteps);

        /// <summary>
        /// Called to notify progress based on percentages.
        /// </summary>
        /// <param name="operation">What type of operation is in progress?</param>
        /// <param name="item">What specific item is being processed by the <paramref name="operation"/>?</param>
        /// <param name="completionRatio">Completion based on a percentage, in range [0.0, 1.0]. e.g 0.50 is 50% complete, 1.0 is 100% complete; 0.0 is 0% complete.</param>
        void OnProgress(OperationType operation, string item, float completionRatio);
    }
}
