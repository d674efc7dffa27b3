/*
 * Copies choices given on the installer command line into the wizard's view models. A SQL Server
 * selection other than Unknown is pushed to the database page and applied there. Then each feature
 * whose short name matches a command-line name, ignoring case, is marked as chosen and set to
 * install.
 */
using ValteMex.Orion.Installer.ViewModels;

namespace ValteMex.Orion.Installer
{
    class CommandLineProcesser
    {
        private readonly RootViewModel root;

        public CommandLineProcesser(RootViewModel root)
        {
            this.root = root;
        }

        public void Process()
        {
            HandleExpress();
            SelectFeatures();
        }

        private void HandleExpress()
        {
            if (root.Model.CommandLineSqlServerSelection != SqlServerSelectionEnum.Unknown)
            {
                root.DatabaseSelectViewModel.SqlServerSelection = root.Model.CommandLineSqlServerSelection;
                root.DatabaseSelectViewModel.UpdateSettings();
            }
        }

        private void SelectFeatures()
        {
            foreach (var feature in this.root.FeatureSelectViewModel.Features)
            {
                foreach (var featureName in this.root.Model.CommandLineFeatureNames)
                {
                    // Features with InstallEnabled false are left untouched even when named, and a
                    // name that matches no feature is ignored.
                    if (string.Compare(featureName, feature.ShortName, true) == 0 && feature.InstallEnabled)
                    {
                        feature.Chosen = true;
                        feature.Install = true;
                    }
                }
            }
        }
    }
}
