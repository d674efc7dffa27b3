namespace ValteMex.Packaging.Contract
{
    /// <summary>
    /// Constants for variable names known and used by packages. Packages should use
    /// these constants instead of hardcoding these variables.
    /// </summary>
    public static class PackagingVariables
    {
        /// <summary>
        /// This represent sections and variable names for "Packaging" category.
        /// </summary>
        public static class Packaging
        {
            /// <summary>
            /// Variables which can be used by packages, IIS or any other admin-managed tool.
            /// </summary>
            public static class Public
            {
                /// <summary>
                /// Variable name containing path to the directory containing default uninstall rules.
                /// </summary>
                public static readonly string UninstallRulesFolder = "Packaging.Public.UninstallRulesFolder";
            }

            /// <summary>
            /// Variables which are used internally only and are not supposed to be modified by packages,
            /// IIS or any other admin-managed tool.
            /// </summary>
            public static class Internal
            {
                /// <summary>
                /// Variable name to set if you want to disable all package managers.
                /// </summary>
                public static readonly string DisableUpdateAll = "Packaging.Internal.DisableUpdateAll";

                /// <summary>
                /// Variable name to set if you want to disable System package manager.
                /// </summary>
                public static readonly string DisableUpdateSystem = "Packaging.Internal.DisableUpdateSystem";

                /// <summary>
                /// Variable name to set if you want to disable Database package managers.
                /// </summary>
                public static readonly string DisableUpdateDatabase = "Packaging.Internal.DisableUpdateDatabase";

                /// <summary>
                /// Variable name to set if you want to disable Website package manager.
                /// </summary>
                public static readonly string DisableUpdateWebsite = "Packaging.Internal.DisableUpdateWebsite";

                /// <summary>
                /// Variable name to set if you want to disable Website package manager compile functionality.
                /// </summary>
                public static readonly string DisableUpdateWebsiteCompiled = "Packaging.Internal.DisableUpdateWebsiteCompiled";

                /// <summary>
                /// Variable name to be set to true to trigger repair/verification of the Orion installation.
                /// </summary>
                public static readonly string RepairMode = "Packaging.Internal.RepairMode";

                /// <summary>
                /// Variable name to set the minimum delay between operations.
                /// </summary>
                public static readonly string DeploymentDelay = "Packaging.Internal.DeploymentDelay";

                /// <summary>
                /// Variable name that can be set to true/false in postactions context when a Precompiled Website manager is invoked.
                /// This will indicate whether the precompilation has run into errors. If set to false by the caller, this indicator
                /// will be ignored when deciding if all or some postactions should be invoked after Precompiled website task.
                /// </summary>
                public static readonly string PrecompiledIgnoreDeploymentConflicts = "IgnoreDeploymentConflicts";
            };
        }
    };
}
