/*
 * Backs the confirmation step of the installer wizard. Back and Next step the root's left-pane
 * navigation and show the resulting page through the static bootstrapper view. Next also asks the
 * root model to plan an install. Cancel jumps straight to the canceled step without moving the
 * navigation. Prereqs builds the prerequisite list shown to the user. Each entry decides whether
 * it will be installed from the root model's detected packages and install flags.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ValteMex.Orion.InstallerServices;

namespace ValteMex.Orion.Installer.ViewModels
{
    public class ConfirmationViewModel : NotificationObject
    {
        /// <summary>
        /// Shared root view model; its Model and LeftPaneNavigationViewModel are read every time a
        /// command runs or Prereqs is evaluated.
        /// </summary>
        private RootViewModel root;

        public ConfirmationViewModel(RootViewModel root)
        {
            this.root = root;
            this.BackButtonCommand = new DelegateCommand(
                        () =>
                        {
                            // PreviousItem both moves the navigation selection and supplies the
                            // page to show, so the left pane and the displayed page stay in step.
                            WizardStep step = this.root.LeftPaneNavigationViewModel.PreviousItem().Page;
                            OrionBootstrapperApplication.View.ShowPage(step);
                        }
                    );
            this.NextButtonCommand = new DelegateCommand(
                        () =>
                        {
                            // The next page is shown first and Plan is requested afterwards, so
                            // the progress page is already on screen when planning begins.
                            WizardStep step = this.root.LeftPaneNavigationViewModel.NextItem().Page;
                            OrionBootstrapperApplication.View.ShowPage(step);
                            // LaunchAction.Install asks the WiX bootstrapper engine to plan an
                            // install; the actual apply happens elsewhere.
                            this.root.Model.Plan(LaunchAction.Install);
                        }
                    );
            this.CancelButtonCommand = new DelegateCommand(
            () =>
            {
                // Cancel does not call the navigation model, so the left-pane selection keeps the
                // confirmation item.
                OrionBootstrapperApplication.View.ShowPage(WizardStep.InstallCanceledStep);
            });
        }

        public ObservableCollection<FeatureViewModel> Prereqs
        {
            get
            {
                // A new collection and new FeatureViewModel instances are built on every get.
                // Because the Install_Getter lambdas read root.Model lazily, each entry reflects
                // the model's state at the time it is evaluated, not at the time the list was
                // built.
                ObservableCollection<FeatureViewModel> prereqs = new ObservableCollection<FeatureViewModel>
                                {
                                    new FeatureViewModel
                                        {
                                            // An entry is marked for install only when no detected
                                            // package with its id is in the Present state and
                                            // InstallCore is set. For example, if the 2010
                                            // redistributable is detected as Present, that entry's
                                            // getter returns false even with InstallCore true. The
                                            // SQL Express entry additionally requires
                                            // InstallSqlExpress.
                                            DisplayName = "Microsoft Visual C++ 2008 SP1",
                                            Install_Getter =
                                                () =>
                                                !root.Model.DetectedPackages.Any(
                                                    p => p.PackageId == "vcredist_x86.exe_2008SP1"
                                                    && p.State == PackageState.Present) && root.Model.InstallCore
                                        },
                                    new FeatureViewModel
                                        {
                                            DisplayName = "Microsoft Visual C++ 2010",
                                            Install_Getter =
                                                () =>
                                                !root.Model.DetectedPackages.Any(
                                                    p => p.PackageId == "vcredist_x86.exe_2010"
                                                    && p.State == PackageState.Present) && root.Model.InstallCore
                                        },
                                    new FeatureViewModel
                                        {
                                            DisplayName = "Microsoft Visual C++ 2012",
                                            Install_Getter =
                                                () =>
                                                !root.Model.DetectedPackages.Any(
                                                    p => p.PackageId == "vcredist_x86.exe_2012"
                                                    && p.State == PackageState.Present) && root.Model.InstallCore
                                        },
                                    new FeatureViewModel
                                        {
                                            DisplayName = "Microsoft Visual C++ 2013",
                                            Install_Getter =
                                                () =>
                                                !root.Model.DetectedPackages.Any(
                                                    p => p.PackageId == "vcredist_x86.exe_2013"
                                                    && p.State == PackageState.Present) && root.Model.InstallCore
                                        },                                    
                                    new FeatureViewModel
                                        {
                                            DisplayName = "Microsoft SQL Server Express 2014",
                                            Install_Getter =
                                                () =>
                                                !root.Model.DetectedPackages.Any(
                                                    p => p.PackageId == "SQLEXPR_x86_ENU.exe"
                                                    && p.State == PackageState.Present) && root.Model.InstallSqlExpress && root.Model.InstallCore
                                        }
                                };
                // Returning a fresh collection means any state stored on the items is lost on the
                // next read.
                return prereqs;
            }
        }

        /// <summary>
        /// The three commands are assigned only in the constructor, through the private setters.
        /// </summary>
        public ICommand BackButtonCommand { get; private set; }
        public ICommand NextButtonCommand { get; private set; }
        public ICommand CancelButtonCommand { get; private set; }
    }
}
