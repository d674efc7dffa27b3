namespace ValteMex.Orion.Packages
{
    /// <summary>
    /// Constants for variables known and used internally only that are injected into all
    /// packages when the update is processed. Other interfacing components should use
    /// these constants instead of hardcoding these variables since we avoid referencing
    /// our internal `Valtemex.Packaging.Core' component.
    /// </summary>
    public static class InternalOrionVariables
    {
        /// <summary>
        /// Variables related to paths. Frequently used across all packages.
        /// </summary>
        public static class Path
        {
            /// <summary>
            /// A full path to the state file with actual installed packages.
            /// Essentially `Artifact.xml' file.
            /// </summary>
            public static readonly string CurrentStateFile = "Path.CurrentStateFile";

            /// <summary>
            /// Directory containing all packages including spec files.
            /// </summary>
            public static readonly string PackagesRepository = "Path.PackagesRepository";

            /// <summary>
            /// All roots, i.e. packages which were installed by the update.
            /// </summary>
            public static readonly string PackagesRoots = "Path.PackagesRoots";

            /// <summary>
            /// Helper directory for transmitting prepared tasks by Assembly Resolver Registration
            /// packages.
            /// </summary>
            public static readonly string AssemblyResolverRegistrationPreparedTasksPath = "Path.AssemblyResolverRegistrationPreparedTasksPath";

            /// <summary>
            /// Helper directory for transmitting committed tasks by Assemly Registration
            /// packages.
            /// </summary>
            public static readonly string AssemblyResolverRegistrationCommittedTasksPath = "Path.AssemblyResolverRegistrationCommittedTasksPath";

            /// <summary>
            /// Helper directory for transmitting prepared tasks by Database packages.
            /// </summary>
            public static readonly string DatabasePreparedTasksPath = "Path.DatabasePreparedTasksPath";

            /// <summary>
            /// Helper directory for transmitting committed tasks by Database packages.
            /// </summary>
            public static readonly string DatabaseCommittedTasksPath = "Path.DatabaseCommittedTasksPath";

            /// <summary>
            /// Helper directory for transmitting prepared tasks by Menu Items packages.
            /// </summary>
            public static readonly string MenuItemsPreparedTasksPath = "Path.MenuItemsPreparedTasksPath";

            /// <summary>
            /// Helper directory for transmitting committed tasks by Menu Item packages.
            /// </summary>
            public static readonly string MenuItemsCommittedTasksPath = "Path.MenuItemsCommittedTasksPath";

            /// <summary>
            /// Helper directory for transmitting prepared tasks by TimeSeries packages.
            /// </summary>
            public static readonly string TimeSeriesPreparedTasksPath = "Path.TimeSeriesPreparedTasksPath";

            /// <summary>
            /// Helper directory for transmitting committed tasks by TimeSeries packages.
            /// </summary>
            public static readonly string TimeSeriesCommitedTasksPath = "Path.TimeSeriesCommitedTasksPath";

            /// <summary>
            /// Helper directory for transmitting prepared tasks by Website packages.
            /// </summary>
            public static readonly string WebsitePreparedTasksPath = "Path.WebsitePreparedTasksPath";

            /// <summary>
            /// Helper directory for transmitting committed tasks by Website packages.
            /// </summary>
            public static readonly string WebsiteCommittedTasksPath = "Path.WebsiteCommittedTasksPath";
        }
    }
}
