namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    using System;

    /// <summary>
    ///     Represents MSI package and provide useful methods
    /// </summary>
    public interface IInstallPackage : IDisposable
    {
        /// <summary>
        /// Unpacks the package's files into WorkingDirectory, so set that first.
        /// </summary>
        void ExtractFiles();

        string WorkingDirectory { get; set; }
    }
}
