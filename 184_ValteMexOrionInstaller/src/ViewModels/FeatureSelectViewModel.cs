/*
 * Builds the list of installable products and bundles for the feature-selection page and decides
 * whether the user may move past it. The constructor fills Features from DefaultFeatures. That
 * loads a configuration from the web service for the bootstrapper ID, or the embedded JSON list,
 * turns products and then bundles into FeatureViewModel objects, and applies pre-selections.
 * DetectFeatures must run after the engine has reported detected packages, because it marks
 * installed features and sets maintenance expiry from that data. The Install getter and setter
 * delegates assigned here read and write engine string variables, so the engine holds the install
 * choices. The Next command runs CanInstallSelectedFeature on each newly chosen feature before it
 * advances the navigation.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Input;
using ValteMex.Orion.Installer.Pages;
using ValteMex.Orion.Installer.Utility;
using ValteMex.Orion.InstallerServices;
using ValteMex.Orion.Updater.Models;
using ValteMex.Compatibility.Framework;
using ValteMex.OrionImprovement.Client;

namespace ValteMex.Orion.Installer.ViewModels
{
	/// <summary>
	/// Computed visibility properties only notify bindings when FeaturesChanged runs, because they
	/// are derived from Features and hold no state of their own.
	/// </summary>
	public class FeatureSelectViewModel : NotificationObject
	{
		private readonly RootViewModel root;
		/// <summary>
		/// Used in parallel by the tasks in CheckAvailableFeaturesMaintenance; the callback passed
		/// in sends its messages to the engine log at error level.
		/// </summary>
		private readonly MaintenanceDateChecker maintenanceDateChecker;

		public FeatureSelectViewModel(RootViewModel root)
		{
			this.root = root;
			maintenanceDateChecker = new MaintenanceDateChecker(x => root.Model.Engine.Log(LogLevel.Error, x));

			// The execute action checks each feature that is chosen, not installed and set to
			// install; the command is enabled only while IsAtLeastOneProductSelected holds.
			NextButtonCommand = new DelegateCommand(() =>
				{
					bool isCompatible = true;
					// The query is lazy and reads the collection through
					// root.FeatureSelectViewModel rather than this instance's own Features field.
					var selectedProducts = root.FeatureSelectViewModel.Features.Where(feature => feature.Chosen && !feature.Installed && feature.Install);
					// The loop does not stop at the first problem, so the user sees one message
					// box for each incompatible feature.
					foreach (var validatedProduct in selectedProducts)
					{
                        // The whole feature list is passed so that each product can also be
                        // checked against the other products selected at the same time.
                        var incompatibilities = CanInstallSelectedFeature(validatedProduct, root.FeatureSelectViewModel.Features.ToArray());
						if(!string.IsNullOrEmpty(incompatibilities))
						{
							isCompatible = false;
							var message = "The pre-selected module, " + validatedProduct.DisplayName +
							              " cannot be installed because the following incompatible module(s) have already been installed:" +
							              Environment.NewLine +
							              Environment.NewLine +
							              incompatibilities +
							              Environment.NewLine +
							              " Exit this installer and upgrade these modules in order to later install this module.";
							OipClient.Instance.Event("Orion Bootstrapper Application", "FeatureSelectViewModel",
								"Incompatibilities found: " + message, true);
                            MessageBox.Show(OrionBootstrapperApplication.View, message, "Incompatible Orion Modules Found");
                        }
					}

					// Navigation happens only when no selected feature returned an incompatibility
					// message.
					if (isCompatible)
					{
						// Moves to the page of the next left-pane navigation item rather than to a
						// fixed wizard step.
						var nextPage1 = this.root.LeftPaneNavigationViewModel.NextItem().Page;
						OrionBootstrapperApplication.View.ShowPage(nextPage1);
                    }
				},
				() => IsAtLeastOneProductSelected
			);
			// Cancel shows the cancel step directly, without asking for confirmation.
			CancelButtonCommand = new DelegateCommand(() => OrionBootstrapperApplication.View.ShowPage(WizardStep.InstallCanceledStep));
			// DefaultFeatures performs the whole load here, including any web request, proxy or
			// connection dialogs and possible Environment.Exit calls, so constructing this view
			// model can end the process.
			Features = new ObservableCollection<FeatureViewModel>(DefaultFeatures);
		}

		public ICommand NextButtonCommand{ get; private set; }

		public ICommand CancelButtonCommand{ get; private set; }

		/// <summary>
		/// Visible if at least one feature reports a visible chosen row; an empty collection gives
		/// Collapsed.
		/// </summary>
		public Visibility ChosenVisibility
		{
			get
			{
				return Features.FirstOrDefault(feature => feature.ChosenVisibility == Visibility.Visible) == null ? Visibility.Collapsed : Visibility.Visible;
			}
		}

		public Visibility InstalledVisibility
		{
			get
			{
				return Features.FirstOrDefault(feature => feature.InstalledVisibility == Visibility.Visible) == null ? Visibility.Collapsed : Visibility.Visible;
			}
		}

		/// <summary>
		/// A chosen bundle hides the whole available section, whatever the individual features
		/// report.
		/// </summary>
		public Visibility AvailableVisibility
		{
			get
			{
				if (AnyBundleChosen)
				{
					return Visibility.Collapsed;
				}

				return Features.FirstOrDefault(feature => feature.AvailableVisibility == Visibility.Visible) == null ? Visibility.Collapsed : Visibility.Visible;
			}
		}

		public bool AnyBundleChosen
		{
			get
			{
				return Features.FirstOrDefault(feature => feature.Bundle && feature.Chosen) != null;
			}
		}

		/// <summary>
		/// Collapsed when packages are embedded in the bundle or a bundle has been chosen.
		/// </summary>
		public Visibility OnlineVisibility
		{
			get
			{
				return root.EmbeddedPayload || AnyBundleChosen ? Visibility.Collapsed : Visibility.Visible;
			}
		}

		/// <summary>
		/// Holds the configuration the current features were built from; GetFeatureViewModels
		/// assigns it and EnsureUnprovidedConfigValues fills in missing values on it.
		/// </summary>
		private BootstrapperConfigResponse _personalizedConfig;

		public BootstrapperConfigResponse PersonalizedConfig
		{
			get { return _personalizedConfig; }
			set { _personalizedConfig = value; }
		}

		private ObservableCollection<FeatureViewModel> _features;

		/// <summary>
		/// All of the top level features, including bundles
		/// </summary>
		public ObservableCollection<FeatureViewModel> Features
		{
			get { return _features; }
			// Only replacing the whole collection raises notifications; changes to individual
			// features or Add/Remove calls do not call FeaturesChanged.
			set
			{
				_features = value;
				FeaturesChanged();
			}
		}

		private void FeaturesChanged()
		{
			RaisePropertyChanged(() => Features);
			RaisePropertyChanged(() => ChosenVisibility);
			RaisePropertyChanged(() => InstalledVisibility);
			RaisePropertyChanged(() => AvailableVisibility);
		}

		/// <summary>
		/// Marks features as installed from the engine's detection results, then computes
		/// maintenance expiry and refreshes bindings. A feature found in neither list keeps
		/// whatever Installed value it already had; it is never reset to false here.
		/// </summary>
		public void DetectFeatures()
		{
			root.Model.Engine.Log(LogLevel.Verbose, "Detecting Features:");
			var presentPackageIds =
				root.Model.DetectedPackages.Where(p => p.State == PackageState.Present).Select(p => p.PackageId).ToList();
			// Only related packages the engine would downgrade, minor-update, major-upgrade or
			// repair count as installed; any other operation is ignored.
			var detectedRelatedProducts =
				root.Model.DetectedRelatedMsiPackages.Where(p => p.Operation == RelatedOperation.Downgrade || p.Operation == RelatedOperation.MinorUpdate || p.Operation == RelatedOperation.MajorUpgrade || p.Operation == RelatedOperation.Repair).ToList();
			var relatedPackageIds = detectedRelatedProducts.Select(p => p.PackageId).ToList();

			// These two loops only write diagnostics to the engine log and change no state.
			root.Model.Engine.Log(LogLevel.Verbose, "*** Detected Packages:");
			foreach(var pkg in root.Model.DetectedPackages)
			{
				root.Model.Engine.Log(LogLevel.Verbose, string.Format("{0}: (state: {1})", pkg.PackageId, pkg.State));
			}
			root.Model.Engine.Log(LogLevel.Verbose, "*** Detected Related Packages:");
			foreach (var pkg in root.Model.DetectedRelatedMsiPackages)
			{
				root.Model.Engine.Log(LogLevel.Verbose, string.Format("{0} {1}: {2} (product code: {3})", pkg.PackageId, pkg.Version, pkg.Operation, pkg.ProductCode));
			}

			foreach (var feature in Features)
			{
				// A bundle counts as installed only when every provider's package ID is present or
				// related; with providers NPM and NTA, both NPMInstaller.msi and
				// ValteMexOrionNTA.exe must appear. This overrides the Installed value set when
				// the bundle was built.
				if (feature.Bundle)
				{
					var providerIds = feature.Providers.Select(p => GetPackageId(p.ShortName)).ToList();
					feature.Installed = providerIds.All(i => presentPackageIds.Contains(i) || relatedPackageIds.Contains(i));
				}
				else if (presentPackageIds.Contains(feature.PackageID))
				{
					root.Model.Engine.Log(LogLevel.Verbose, string.Format("Discovered that package '{0}' is already installed.", feature.PackageID));
					feature.Installed = true;
				}
				else if (relatedPackageIds.Contains(feature.PackageID))
				{
					root.Model.Engine.Log(LogLevel.Verbose, string.Format("Discovered that related package '{0}' is already installed.", feature.PackageID));
					feature.Installed = true;
					// First cannot fail here, because relatedPackageIds was derived from the same
					// detectedRelatedProducts list.
					feature.DetectedRelatedMsiPackage = detectedRelatedProducts.First(p => p.PackageId == feature.PackageID);
					feature.Version = feature.DetectedRelatedMsiPackage.Version.ToString(2);
				}
			}

			// Expiry is computed before FeaturesChanged so the refreshed bindings already see the
			// new MaintenanceExpired values.
			CheckAvailableFeaturesMaintenance();
			FeaturesChanged();
		}

		/// <summary>
		/// Checks maintenance for products in parallel, one task per non-bundle feature, and blocks
		/// until all finish. Only then are bundles marked expired when any provider has
		/// InstallEnabled false. Each task receives its feature as the task state object and writes
		/// only to that feature.
		/// </summary>
		private void CheckAvailableFeaturesMaintenance()
		{
			var tasks = new List<Task>();
			foreach (var feature in Features.Where(x => !x.Bundle))
			{
				tasks.Add(Task.Factory.StartNew((f) =>
				{
					var fvm = (FeatureViewModel)f;
					fvm.MaintenanceExpired = !maintenanceDateChecker.HasValidMaintenance(fvm);
				}, feature));
			}
			// Blocks the calling thread; an exception thrown by any task surfaces here wrapped in
			// an AggregateException.
			Task.WaitAll(tasks.ToArray());

			foreach (var bundle in Features.Where(x => x.Bundle))
			{
				bundle.MaintenanceExpired = bundle.Providers.Any(x => !x.InstallEnabled);
			}
		}

		/// <summary>
		/// Finds the product with the given package ID and updates the status.
		/// </summary>
		/// <returns>true if this class is responsible for updating a feature with the given package ID</returns>
		public bool InstallPackageComplete(string packageID, int status)
		{
			foreach (FeatureViewModel product in Features)
			{
				if (product.PackageID == packageID)
				{
					product.Status = status;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Every read of this property reloads the configuration, rebuilds new FeatureViewModel
		/// objects and reassigns PersonalizedConfig. Nothing is cached.
		/// </summary>
		public IEnumerable<FeatureViewModel> DefaultFeatures
		{
			get
			{
				var list = GetFeatureViewModels().ToList();

				if (!list.Any())
				{
					root.Model.Engine.Log(LogLevel.Error, "There were no default features!");
					return list;
				}

				// NTA is linked to NPM only when both appear in the list: NTA gets NPM as its
				// single provider and NPM gets NTA as its single dependent.
				var npm = list.FirstOrDefault(f => f.ShortName == "NPM");
				var nta = list.FirstOrDefault(f => f.ShortName == "NTA");
				if (npm != null && nta != null)
				{
					npm.Dependents = new[] { nta };
					nta.Providers = new[] { npm };
				}

				return list;
			}
		}

		/// <summary>
		/// Load the default feature list embedded in the application.
		/// </summary>
		private BootstrapperConfigResponse GetDefaultFeatureList()
		{
			try
			{
				var app = Application.Current;
				// The pack URI points at the DefaultFeatures.json resource compiled into the
				// installer assembly, so this works without network access.
				var uri = new Uri(@"pack://application:,,,/ValteMex.Orion.Installer;component/Resources/DefaultFeatures.json");
				var streamInfo = Application.GetResourceStream(uri);
				string text;
				// Both the resource stream and the reader are disposed once the text has been
				// read.
				using (Stream s = streamInfo.Stream)
				using (StreamReader r = new StreamReader(s))
				{
					text = r.ReadToEnd();
				}

				var jsSerializer = new JavaScriptSerializer();
				var config = jsSerializer.Deserialize<BootstrapperConfigResponse>(text);
				// Filtering runs first, so bundle pre-selection only considers bundles that
				// survived the filename filter.
				config = FilterProductsBasedOnBootstrapperFilename(config);
				SelectBundlesOnBootstrapperFilename(config);

				return config;
			}
			catch (Exception e)
			{
				root.Model.Engine.Log(LogLevel.Error, "Failed to determine default feature list: " + e);
				// The error is logged and rethrown; GetFeatureViewModels does not catch it when no
				// bootstrapper ID is set, so a broken resource stops the load.
				throw;
			}
		}

		/// <summary>
		/// Narrows products and bundles to those whose Id or Alias occurs in the bootstrapper
		/// filename, case-insensitively. Example: for "Setup-NPM-NTA.exe" with products NPM, NTA
		/// and SAM, only NPM and NTA are kept. If no product matches, all products are kept, and
		/// bundles are handled the same way. The test is IndexOf greater than zero, so a match at
		/// the very first character of the filename does not count.
		/// </summary>
		private BootstrapperConfigResponse FilterProductsBasedOnBootstrapperFilename(BootstrapperConfigResponse response)
		{
			if (string.IsNullOrEmpty(root.Model.BootstrapperFilename))
			{
				OipClient.Instance.Event("Orion Bootstrapper Application", "FeatureSelectViewModel", "Bootsrapper filename is empty, showing all products");
				return response;
			}

			OipClient.Instance.Event("Orion Bootstrapper Application", "FeatureSelectViewModel", "FilterProductsBasedOnBootstrapperFilename " + root.Model.BootstrapperFilename, true);

			// The other response fields are carried over as the same object references, not
			// copied.
			var newResponse = new BootstrapperConfigResponse()
				{
					AllowOIP = response.AllowOIP,
					ErrorMessages = response.ErrorMessages,
					PackageDetails = response.PackageDetails,
					Status = response.Status,
					Products = new List<Product>(),
					Bundles = new List<Bundle>()
				};

			// This check is case-sensitive and returns the unfiltered response, so a web installer
			// always shows every product and bundle.
			if (root.Model.BootstrapperFilename.Contains("WebInstaller"))
			{
				OipClient.Instance.Event("Orion Bootstrapper Application", "FeatureSelectViewModel", "WebInstaller detected ", true);
				return response;
			}

			foreach (var productWithFilename in response.Products.Where(product => root.Model.BootstrapperFilename.IndexOf(product.Id, StringComparison.InvariantCultureIgnoreCase) > 0))
			{
				OipClient.Instance.Event("Orion Bootstrapper Application", "FeatureSelectViewModel", "Adding product " + productWithFilename.Id, true);
				newResponse.Products.Add(productWithFilename);
			}

			foreach (var bundleWithFilename in response.Bundles.Where(bundle => root.Model.BootstrapperFilename.IndexOf(bundle.Alias, StringComparison.InvariantCultureIgnoreCase) > 0))
			{
				OipClient.Instance.Event("Orion Bootstrapper Application", "FeatureSelectViewModel", "Adding bundle " + bundleWithFilename.Alias, true);
				newResponse.Bundles.Add(bundleWithFilename);
			}

			if (newResponse.Products.Count == 0)
			{
				newResponse.Products = response.Products;
			}

			if (newResponse.Bundles.Count == 0)
			{
				newResponse.Bundles = response.Bundles;
			}

			return newResponse;
		}

		/// <summary>
		/// Pre-selects at most one bundle, the first whose non-blank Alias occurs in the
		/// bootstrapper filename. The match is case-sensitive. The bundle's Id is added to
		/// PreselectedBundles, and GetFeatureViewModels later matches that list against ShortName,
		/// which BuildFeatureViewModel sets to the bundle Id.
		/// </summary>
		private void SelectBundlesOnBootstrapperFilename(BootstrapperConfigResponse response)
		{
			root.Model.Engine.Log(LogLevel.Verbose, "Checking for pre-selected bundles");
			if (string.IsNullOrEmpty(root.Model.BootstrapperFilename))
			{
				root.Model.Engine.Log(LogLevel.Error, "BootstrapperFilename is empty!");
				return;
			}

			foreach (var bundle in response.Bundles)
			{
				if (!string.IsNullOrWhiteSpace(bundle.Alias))
				{
					if (root.Model.BootstrapperFilename.Contains(bundle.Alias))
					{
						root.Model.Engine.Log(LogLevel.Verbose, "Bundle keyword '" + bundle.Alias + "' detected.  Pre-selecting " + bundle.Id);
						response.PackageDetails.PreselectedBundles.Add(bundle.Id);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Fills in MinimumCompatibleProductVersions on web-service products that lack them,
		/// copying the values from the embedded list. Products with a non-empty list are left
		/// alone. The embedded list is loaded lazily, at most once per call. It passes through the
		/// filename filter, so a product the filter dropped is logged as not found and keeps its
		/// empty value.
		/// </summary>
		private void EnsureUnprovidedConfigValues()
		{
			if (PersonalizedConfig == null || PersonalizedConfig.Products.Count == 0)
			{
				root.Model.Engine.Log(LogLevel.Error, "No products were provided in the online config file.");
				return;
			}

			BootstrapperConfigResponse offlineConfig = null;
			foreach (var product in PersonalizedConfig.Products)
			{
				// If the web service provided the minimum compatible product versions then use those
				if (product.MinimumCompatibleProductVersions != null && product.MinimumCompatibleProductVersions.Count > 0)
				{
					root.Model.Engine.Log(LogLevel.Verbose, "Found MinimumCompatibleProductVersions provided by the web service for product with ID = " + product.Id);
					continue;
				}

				if (offlineConfig == null)
				{
					offlineConfig = GetDefaultFeatureList();
				}

				var offlineProduct = offlineConfig.Products.FirstOrDefault(prod => prod.Id == product.Id);
				if (offlineProduct == null)
				{
					root.Model.Engine.Log(LogLevel.Error, "Unable to find an offline product with ID = " + product.Id);
					continue;
				}

				product.MinimumCompatibleProductVersions = offlineProduct.MinimumCompatibleProductVersions;
			}
		}

		/// <summary>
		/// Get all bundles and embedded, top-level features
		/// </summary>
		private IEnumerable<FeatureViewModel> GetFeatureViewModels()
		{
			// With no bootstrapper ID the embedded list is used directly and any failure
			// propagates; otherwise the web service is tried first.
			if(string.IsNullOrWhiteSpace(root.Model.BootstrapperId))
			{
				root.Model.Engine.Log(LogLevel.Standard, "No bootstrapper ID was found.  Using default feature list.");
				PersonalizedConfig = GetDefaultFeatureList();
			}
			else
			{
				try
				{
					var config = GetBootstrapperConfig();

					if (config != null)
					{
						PersonalizedConfig = config;
						EnsureUnprovidedConfigValues();
					}
					else
					{
						root.Model.Engine.Log(LogLevel.Standard, "No config provided (probably Cancel button pressed on ProxyServerCredentialsDialog window). Exiting application.");
						// A null config comes from GetBootstrapperConfig when the user closes the
						// proxy credentials dialog; the process then exits with code 0.
						Environment.Exit(0);
					}
				}
				catch (Exception e)
				{
					root.Model.Engine.Log(LogLevel.Error, "Failed to retrieve features from Web service: " + e);

					// Only a DNS name-resolution failure ends the installer after a dialog; every
					// other failure falls back to the embedded feature list.
					if (e is WebException && ((WebException)e).Status == WebExceptionStatus.NameResolutionFailure)
					{
						root.Model.Engine.Log(LogLevel.Error, "Notifying the user that no Internet connection is available and terminating.");
						var dialog = new InternetConnectionNotAvailableDialog(root.Model);
						dialog.ShowDialog();
						Environment.Exit(0);
					}

					root.Model.Engine.Log(LogLevel.Standard, "Using a default feature list, since packages are embedded.");
					PersonalizedConfig = GetDefaultFeatureList();
				}
			}

			root.Model.AllowOrionImprovementProgram = PersonalizedConfig.AllowOIP;

			// Products are built before bundles because BuildFeatureViewModel for a bundle looks
			// its providers up in this list.
			var productFeatures = PersonalizedConfig.Products.Select(BuildFeatureViewModel).ToList();

			// Treat DPA as a bundle
			foreach (var dpa in productFeatures.Where(f => f.ShortName == "DPA"))
			{
				dpa.Bundle = true;
			}

			// Check for products that should be pre-selected
			foreach (var product in productFeatures.Where(f => PersonalizedConfig.PackageDetails.PreselectedProducts.Contains(f.ShortName)))
			{
				root.Model.Engine.Log(LogLevel.Verbose, "Product " + product.ShortName + " now set to chosen and install.");
				product.Chosen = true;
				product.Install = true;
			}

			// A bundle that names an unknown product throws ArgumentException, which is not caught
			// here and ends the load.
			var bundleFeatures = PersonalizedConfig.Bundles.Select(bundle => BuildFeatureViewModel(bundle, productFeatures)).ToList();

			// Check for bundles that should be pre-selected
			foreach (var bundle in bundleFeatures.Where(f => PersonalizedConfig.PackageDetails.PreselectedBundles.Contains(f.ShortName)))
			{
				root.Model.Engine.Log(LogLevel.Verbose, "Bundle " + bundle.ShortName + " now set to chosen and install.");
				bundle.Chosen = true;
				bundle.Install = true;
			}

			// Bundles come first in the returned sequence, followed by products.
			return bundleFeatures.Concat(productFeatures);
		}

		/// <summary>
		/// Downloads the configuration and handles HTTP 407 by asking for proxy credentials and
		/// retrying. It returns the configuration, or null if the user stops retrying. Other web
		/// errors propagate to GetFeatureViewModels.
		/// </summary>
		private BootstrapperConfigResponse GetBootstrapperConfig()
		{
			var downloadingConfig = string.Format("Retrieving configuration for bootstrapper '{0}' from '{1}'.",
				             root.Model.BootstrapperId,
				             root.Model.BootstrapperApiBaseUrl);
			root.Model.Engine.Log(LogLevel.Standard, downloadingConfig);

			var client = new BootstrapperWebApiClient(root.Model.BootstrapperApiBaseUrl);
			try
			{
				var result = client.GetBootstrapperConfig(root.Model.BootstrapperId);
				return result;
			}
			catch (WebException wex)
			{ 
				// HTTP 407: HttpStatusCode.ProxyAuthenticationRequired
				if (wex.Status != WebExceptionStatus.ProtocolError || !(wex.Message.Contains("407")))
				{
					throw; // rethrow exception, because this situation need not be handled in this method
				}

				root.Model.Engine.Log(LogLevel.Standard, "Proxy authentication required.  Prompting for credentials.");

				// Retries as long as the dialog returns true; each attempt uses the user name and
				// password just entered. A further 407 loops back to the dialog, and any other
				// error is rethrown.
				while (new ProxyServerCredentialsDialog(root.Model).ShowDialog() == true)
				{
					root.Model.Engine.Log(LogLevel.Standard, "Trying to retrieve features from Web service again with proxy credentials.");
					client.ProxyCredentials = new NetworkCredential(root.Model.ProxyServerUserName, root.Model.ProxyServerPassword);

					try
					{
						var result = client.GetBootstrapperConfig(root.Model.BootstrapperId);
						// The credentials are stored as the proxy context only after a successful
						// request.
						root.Model.ProxyContext = new Context() { Username = root.Model.ProxyServerUserName, Password = root.Model.ProxyServerPassword };
						return result;
					}
					catch (WebException retryException)
					{
						if (retryException.Status != WebExceptionStatus.ProtocolError || !(retryException.Message.Contains("407")))
						{
							throw;
						}
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Create a bundle and attach its known providers
		/// </summary>
		private FeatureViewModel BuildFeatureViewModel(Bundle bundle, IEnumerable<FeatureViewModel> products)
		{
			var bundleModel = new FeatureViewModel
			{
				Bundle = true,
				ShortName = bundle.Id,
				AliasName = bundle.Alias,
				DisplayName = bundle.DisplayName,
				Version = bundle.Version,
				PackageID = bundle.Id,
				ShortDescription = bundle.ShortDescription,
				FlyoutXaml = bundle.Flyout,
				SideNote = bundle.SideNote,

				Installed = bundle.Products.Select(GetPackageId).Where(i => i != null).All(i => root.Model.DetectedPackages.Any(p => p.PackageId == i && p.State == PackageState.Present)),

				Install_Getter = () => bundle.Products.Select(p => "Install" + p).All(p => root.Model.Engine.StringVariables.Contains(p) && root.Model.Engine.StringVariables[p] == "yes"),
				Install_Setter = value =>
					{
						// Writes "yes" or an empty string to every product variable of the bundle,
						// so selecting a bundle selects all its products in the engine.
						foreach (var burnName in bundle.Products)
						{
							var burnVariableName = GetBurnVariableName(burnName);
							root.Model.Engine.StringVariables[burnVariableName] = value ? "yes" : string.Empty; // no = default
						}
						// Traffic monitoring follows the selection only when the bundle contains
						// NPM or SAM, and is switched on only if CanInstallTrafficMonitoring
						// allows it.
						if (bundle.Products.Contains("NPM") || bundle.Products.Contains("SAM"))
						{
							root.TrafficMonitoringViewModel.InstallTrafficMonitoring = value && root.TrafficMonitoringViewModel.CanInstallTrafficMonitoring ? TrafficMonitoringOption.InstallTrafficMonitoring : TrafficMonitoringOption.DoNotInstallTrafficMonitoring;
						}
						// Install-core state is recalculated after the variables change, and the
						// Next button re-evaluates IsAtLeastOneProductSelected.
						root.Model.RecalculateInstallCore();
						((DelegateCommand)NextButtonCommand).RaiseCanExecuteChanged();
					}
			};
			List<FeatureViewModel> providers = new List<FeatureViewModel>();

			// Each product Id must match the ShortName of an already built product feature;
			// providers keep the order of bundle.Products.
			foreach (var productId in bundle.Products)
			{
				var providerModel = products.FirstOrDefault(prod => prod.ShortName == productId);

				if (providerModel == null)
				{
					root.Model.Engine.Log(LogLevel.Error, "Unable to find " + productId + " for bundle " + bundle.Id + "!");
					throw new ArgumentException("Invalid Bundle " + bundle.Id + " contained unknown product " + productId);
				}
				providers.Add(providerModel);
			}
			bundleModel.Providers = providers;

			return bundleModel;
		}

		/// <summary>
		/// Wraps one configuration product. Its Install value lives in the engine variable named by
		/// BurnVariableName and reads as false when that variable has not been set.
		/// </summary>
		private FeatureViewModel BuildFeatureViewModel(Product product)
		{
			var result = new FeatureViewModel
			{
				ShortName = product.Id,
				AliasName = product.Alias,
				DisplayName = product.DisplayName,
				Version = product.Version,
				LicenseVersion = product.LicenseVersion,
				ReleaseDate = product.ReleaseDate,
				PackageID = GetPackageId(product.Id),
				ShortDescription = product.ShortDescription,
				FlyoutXaml = product.Flyout,
				SideNote = product.SideNote,

				MinimumCompatibleProductVersions = product.MinimumCompatibleProductVersions,
				Install_Getter = () => root.Model.Engine.StringVariables.Contains( product.BurnVariableName ) ? root.Model.Engine.StringVariables[product.BurnVariableName] == "yes" : false,
				Install_Setter = value =>
					{
						root.Model.Engine.StringVariables[product.BurnVariableName] = value ? "yes" : string.Empty; // no = default
						// Traffic monitoring is tied only to the NPM and SAM install variables.
						if (product.BurnVariableName == "InstallNPM" || product.BurnVariableName == "InstallSAM")
						{
							root.TrafficMonitoringViewModel.InstallTrafficMonitoring = value && root.TrafficMonitoringViewModel.CanInstallTrafficMonitoring ? TrafficMonitoringOption.InstallTrafficMonitoring : TrafficMonitoringOption.DoNotInstallTrafficMonitoring;
						}
						root.Model.RecalculateInstallCore();
						((DelegateCommand)NextButtonCommand).RaiseCanExecuteChanged();
					}
			};

			// Width and height override the FeatureViewModel defaults only when the configuration
			// gives a positive value; zero or negative keeps the default.
			if (product.FlyoutWidth > 0)
			{
				result.FlyoutWidth = product.FlyoutWidth;
			}
			if (product.FlyoutHeight > 0)
			{
				result.FlyoutHeight = product.FlyoutHeight;
			}

			// A missing language list leaves SupportedLanguages as it was; otherwise languages are
			// appended in order.
			if (product.Languages != null)
			{
				foreach (var language in product.Languages)
				{
					result.SupportedLanguages.Add(language);
				}
			}

			return result;
		}

		/// <summary>
		/// Maps a product short id to the package ID the engine reports in detection; the match is
		/// case-sensitive and unknown ids return null.
		/// </summary>
		private static string GetPackageId(string productId)
		{
			switch (productId)
			{
				case "IPAM":
					return "ValteMex_Orion_IPAM.msi";
				case "NPM":
					return "NPMInstaller.msi";
				case "NTA":
					return "ValteMexOrionNTA.exe";
				case "DPA":
					return "ValteMexDPASetupx64.msi";
				case "SAM":
					return "ValteMex_Server_and_Application_Monitor.msi";
				case "SRM":
					return "SRMInstaller.msi";
				case "NCM":
					return "ValteMex_Orion_NCM_Server.msi";
				case "UDT":
					return "UDTInstaller.msi";
				case "VMAN":
					return "ValteMexVMAN.exe";
				case "VNQM":
					return "ValteMex_VNQM.msi";
				case "WPM":
					return "SEUMInstaller.msi";
				case "Toolset":
					return "ToolsetInstaller.msi";
				default:
					return null;
			}
		}

		/// <summary>
		/// Maps a product short id to its engine install variable; unknown ids return null.
		/// </summary>
		private static string GetBurnVariableName(string productId)
		{
			switch (productId)
			{
				case "IPAM":
					return "InstallIPAM";
				case "NPM":
					return "InstallNPM";
				case "NTA":
					return "InstallNTA";
				case "DPA":
					return "InstallDPA";
				case "SAM":
					return "InstallSAM";
				case "SRM":
					return "InstallSRM";
				case "NCM":
					return "InstallNCM";
				case "UDT":
					return "InstallUDT";
				case "VMAN":
					return "InstallVMAN";
				case "VNQM":
					return "InstallVNQM";
				case "WPM":
					return "InstallWPM";
                case "Toolset":
                    return "InstallToolset";
                default:
					return null;
			}
		}

		/// <summary>
		/// Bundles count too, and Chosen is not checked, unlike the filter the Next command
		/// applies.
		/// </summary>
		private bool IsAtLeastOneProductSelected
		{
			get { return Features.Any(feature => !feature.Installed && feature.Install); }
		}

		public string AvailableProductsText
		{
			get
			{
				// Uses the "other available products" text whenever any feature shows in the
				// chosen or installed sections.
				var hasNonUpgradableProducts = Features.FirstOrDefault(feature => feature.ChosenVisibility == Visibility.Visible || feature.InstalledVisibility == Visibility.Visible) != null;
				return hasNonUpgradableProducts ? TextContent.FeatureSelectPage_OtherAvailableProducts : TextContent.FeatureSelectPage_AvailableProducts;
			}
		}

		/// <summary>
		/// Returns an empty string when the feature may be installed, otherwise the first
		/// incompatibility message. A bundle is checked by recursing into each provider in order
		/// and stopping at the first failure; a non-bundle, or a bundle with null Providers, is
		/// checked directly as a product.
		/// </summary>
		public string CanInstallSelectedFeature(FeatureViewModel productToInstall, FeatureViewModel[] allFeatures)
		{
			if (!productToInstall.Bundle || productToInstall.Providers == null)
			{
				return CanInstallProduct(productToInstall, allFeatures);
			}

			foreach (var bundleProduct in productToInstall.Providers)
			{
				var result = CanInstallSelectedFeature(bundleProduct, allFeatures);
				if (!string.IsNullOrEmpty(result))
				{
					return result;
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Asks CompatibilityCenter whether the product can be installed at its version as a
		/// primary-server product. It then checks it pair by pair against every other non-bundle
		/// feature that is selected and not yet installed. The first failing check supplies the
		/// message, with a built-in message if the check returns empty text.
		/// </summary>
		private string CanInstallProduct(FeatureViewModel productToInstall, FeatureViewModel[] allFeatures)
		{
			if (root.Model.DisableCompatibilityChecks)
			{
				root.Model.Engine.Log(LogLevel.Verbose, "Check for incompatible modules disabled, skipped.");
				return string.Empty;
			}

			root.Model.Engine.Log(LogLevel.Verbose, "Check for incompatible modules.");

			var compatibilityCenter = new CompatibilityCenter();
			ProductDescription description = new OrionProductDescription(productToInstall.ShortName, new ProductVersion(productToInstall.Version), ProductFamily.OrionOrSam, ServerRole.Primary);

			var positiveResult = compatibilityCenter.CanInstall(description);
			if (!positiveResult.Successful)
			{
				return positiveResult.Message.Content;
			}

			// The product itself is excluded by ShortName, so a product is never compared with
			// itself.
			var checkingProducts = allFeatures.ToList().Where(item =>
				!item.Bundle &&
				item.Install &&
				!item.Installed &&
				!item.ShortName.Equals(productToInstall.ShortName)).ToList();
			foreach (var alreadyInstalledProduct in checkingProducts)
			{
				var result = compatibilityCenter.AreProductsCompatible(description,
				                                                       new OrionProductDescription(alreadyInstalledProduct.ShortName,
				                                                                                   new ProductVersion(alreadyInstalledProduct.Version),
				                                                                                   ProductFamily.OrionOrSam,
				                                                                                   ServerRole.Primary));
				if (!result.Compatible)
				{
					return !string.IsNullOrEmpty(result.Message.Content) ? result.Message.Content : string.Format("Selected product {0} is not compatible with selected product {1}.", productToInstall.ShortName, alreadyInstalledProduct.ShortName);
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Collects, as text lines, the installed features whose version is below the minimum the
		/// selected product or bundle requires. An NPM selection also gets a check against a
		/// CoreInstaller.msi related package.
		/// </summary>
		[Obsolete("Use CanInstallSelectedFeature method instead of this.")]
		public string GetIncompatibleModules(FeatureViewModel selectedProductViewModel)
		{
			root.Model.Engine.Log(LogLevel.Verbose, "Check for incompatible modules.");

			string incompatibleItems = string.Empty;

			IList<ProductBase> minimumCompatibleProductVersions = null;

			if (selectedProductViewModel.Bundle)
			{
				// For a bundle the providers' minimum versions are merged, keeping the highest per
				// Id: if one provider needs 2.1 and another 2.3 of the same Id, 2.3 is kept.
				foreach (var productVM in selectedProductViewModel.Providers)
				{
					// combine all the minumum compatible product version requirements from the
					// product's in the bundle.  Take the highest minimum product version found
					// for each product in the bundle
					if (minimumCompatibleProductVersions == null)
					{
						// The first provider's list is copied so the later Remove and Add calls do
						// not alter that provider's own list.
						minimumCompatibleProductVersions = new List<ProductBase>(productVM.MinimumCompatibleProductVersions);
					}
					else
					{
						foreach (var minProduct in productVM.MinimumCompatibleProductVersions)
						{
							var currentItem = minimumCompatibleProductVersions.FirstOrDefault(item => minProduct.Id == item.Id);
							if (currentItem == null)
							{
								minimumCompatibleProductVersions.Add(minProduct);
							}
							else
							{
								var minimumValue = new Version(minProduct.Version);
								var currentValue = new Version(currentItem.Version);
								if (minimumValue > currentValue)
								{
									minimumCompatibleProductVersions.Remove(currentItem);
									minimumCompatibleProductVersions.Add(minProduct);
								}
							}
						}
					}
				}
			}
			else
			{
				minimumCompatibleProductVersions = selectedProductViewModel.MinimumCompatibleProductVersions;
			}

			foreach (var product in minimumCompatibleProductVersions)
			{
				var installedProduct = root.FeatureSelectViewModel.Features.FirstOrDefault(feature => feature.ShortName == product.Id &&
																									  feature.Installed == true);

				// is a compatible product installed and the version
				// number int he installed package less than the minimum compatible version?
				// if so this is an incompatible product
				if (installedProduct != null)
				{
					var installedPackageVersion = new Version(installedProduct.Version);
					var minimumValue = new Version(product.Version);

					if (installedPackageVersion < minimumValue)
					{
						root.Model.Engine.Log(LogLevel.Verbose, installedProduct.FullDisplayName + " (requires at least version " + product.Version + ")");
						incompatibleItems += "   " + installedProduct.FullDisplayName + " (requires at least version " + product.Version + ")" + Environment.NewLine;
					}
				}
			}

			if (string.IsNullOrEmpty(incompatibleItems))
			{
				root.Model.Engine.Log(LogLevel.Verbose, "There aren't any incompatibilities at this point, when we need to do our special check of NPM vs. Core version");
				FeatureViewModel npmModel;
				if (selectedProductViewModel.Bundle)
				{
					npmModel = selectedProductViewModel.Providers.FirstOrDefault(provider => provider.ShortName == "NPM");
				}
				else
				{
					npmModel = (selectedProductViewModel.ShortName == "NPM") ? selectedProductViewModel : null;
				}

				if (npmModel != null)
				{
					root.Model.Engine.Log(LogLevel.Verbose, "NPM or a bundle containing NPM has been selected");
					// This flags NPM only when the engine would downgrade the detected
					// CoreInstaller.msi package, meaning a newer one is already installed.
					var npmCompatibility = root.Model.DetectedRelatedMsiPackages.FirstOrDefault(package => package.PackageId == "CoreInstaller.msi");
					if (npmCompatibility != null
						&& npmCompatibility.Operation == RelatedOperation.Downgrade)
					{
						// The version from the registry is preferred for the message; the detected
						// package version is used only when the registry value is empty.
						var installedCoreVersion = ValteMexRegistry.CoreAssemblyVersion;
						if (string.IsNullOrEmpty(installedCoreVersion))
						{
							installedCoreVersion = npmCompatibility.Version.ToString();
						}
						root.Model.Engine.Log(LogLevel.Verbose, selectedProductViewModel.FullDisplayName
							+ " (cannot be installed with Orion Core " + installedCoreVersion + " already installed)");
						incompatibleItems += "   " + selectedProductViewModel.FullDisplayName
							+ " (cannot be installed with Orion Core " + installedCoreVersion +" already installed)" + Environment.NewLine;
					}
				}
			}

			return incompatibleItems;
		}

		#region Dev Environment

		/// <summary>
		/// These properties pass values straight through from the model and add no logic.
		/// </summary>
		public string OfflineBootstrapperUrl
		{
			get
			{
				return root.Model.OfflineBootstrapperUrl;
			}
		}

		public string OfflineVmanUrl
		{
			get
			{
				return root.Model.OfflineVmanUrl;
			}
		}

		public string OfflineDPAUrl
		{
			get
			{
				return root.Model.OfflineDPAUrl;
			}
		}

		#endregion
	}

}
