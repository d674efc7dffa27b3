namespace ValteMex.Packaging.Contract
{
    /// <summary>
    /// Generic interface for a task in package system.
    /// </summary>
    public interface IPackageSystemExecutor
    {
        /// <summary>
        /// Returns true if the tasks was already executed.
        /// </summary>
        bool IsAlreadyExecuted();
    }
}
