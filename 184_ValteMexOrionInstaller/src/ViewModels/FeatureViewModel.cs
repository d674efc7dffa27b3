/*
 * Models one selectable product in the feature list and derives its display state from a few
 * flags. Install is not stored here: it reads and writes through the Install_Getter and
 * Install_Setter delegates, which must both be assigned before Install is used, or it throws
 * InvalidOperationException. Changing Install spreads through the graph: clearing it clears every
 * dependent, and setting it sets every provider. Setting MaintenanceExpired to true clears the
 * selection and passes the expiry on to dependents. The visibility properties are computed from
 * Chosen, Installed, Bundle and Status on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;

using ValteMex.Orion.InstallerServices;

using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace ValteMex.Orion.Installer.ViewModels
{
	public class FeatureViewModel : NotificationObject, IFlyoutViewModel
	{
		#region Private Fields

		private bool _installed;

		private bool _installEnabled;

		private bool _maintenanceExpired;

		#endregion // Private Fields

		#region Constructors

		public FeatureViewModel()
		{
			// This sets the backing field only; for the "NTA" product the InstallEnabled getter
			// ignores it.
			this.InstallEnabled = true;
			this.FlyoutWidth = 650;
			this.FlyoutHeight = 380;
			this.SupportedLanguages = new List<string>();
            // Providers starts empty, while Dependents has no default, so the code checks
            // Dependents for null before using it.
            this.Providers = Enumerable.Empty<FeatureViewModel>();
		}

		#endregion // Constructors

		#region Public Properties

		public Engine Engine
		{
			get;
			set;
		}
		
		public string ShortName
		{
			get;
			set;
		}

		public string AliasName
		{
			get;
			set;
		}

		public string DisplayName
		{
			get;
			set;
		}

		public string Version
		{
			get;
			set;
		}

		public int LicenseVersion
		{
			get;
			set;
		}

		public DateTime ReleaseDate
		{
			get;
			set;
		}

		public string FullDisplayName
		{
			get
			{
				// A bundle shows only its name; a product with DisplayName "X" and Version "1.2"
				// shows "X Version 1.2".
				return this.Bundle
					? string.Format("{0}", this.DisplayName)
					: string.Format("{0} Version {1}", this.DisplayName, this.Version);
			}
		}

		public string ShortDescription
		{
			get;
			set;
		}

		public string SideNote
		{
			get;
			set;
		}

		public IList<string> SupportedLanguages
		{
			get;
			private set;
		}

		public IList<ProductBase> MinimumCompatibleProductVersions
		{
			get;
			set;
		}

		public DetectedRelatedMsiPackage DetectedRelatedMsiPackage
		{
			get;
			set;
		}

		public string PackageID
		{
			get;
			set;
		}

		public int? Status
		{
			get;
			set;
		}

		public Visibility AttemptedVisibility
		{
			get
			{
				// Status null means no attempt was made; 0 counts as success and any other value
				// as an error, so Status 3 shows both the attempted and the error markers.
				return this.Status.HasValue ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public Visibility SuccessAttemptVisibility
		{
			get
			{
				return this.Status.HasValue && this.Status.Value == 0
					? Visibility.Visible
					: Visibility.Collapsed;
			}
		}

		public Visibility ErrorAttemptVisibility
		{
			get
			{
				return this.Status.HasValue && this.Status.Value != 0
					? Visibility.Visible
					: Visibility.Collapsed;
			}
		}

		public Visibility TryingToUpgradeVisibility
		{
			get
			{
				return this.Bundle ? Visibility.Collapsed : Visibility.Visible;
			}
		}

		public int FlyoutWidth
		{
			get;
			set;
		}

		public int FlyoutHeight
		{
			get;
			set;
		}

		public string FlyoutXaml
		{
			get;
			set;
		}

		public string FlyoutFullXaml
		{
			get
			{
				// For a non-bundle FullDisplayName always contains " Version ", so in that case
				// only an empty ShortDescription or an empty bundle name takes this branch, which
				// wraps FlyoutXaml alone.
				if (string.IsNullOrEmpty(this.FullDisplayName) || string.IsNullOrEmpty(this.ShortDescription))
				{
					return string.Format(@"<Border BorderBrush='Black'  BorderThickness='1' ><StackPanel Margin='10,0,0,0'>{0}</StackPanel></Border>", this.FlyoutXaml);
				}
				// XText escapes XML markup characters, and double quotes become &quot; so they
				// can't end the double-quoted Text attributes early; FlyoutXaml is inserted
				// unescaped.
				return string.Format(
					@"<Border BorderBrush='Black'  BorderThickness='1' ><StackPanel Margin='10,0,0,0'><TextBlock FontWeight='Bold' FontSize='22' Text=""{0}"" /><TextBlock Text=""{1}"" TextWrapping=""Wrap""/>{2}</StackPanel></Border>",
					new XText(this.FullDisplayName.Replace("\"", "&quot;")).ToString(),
					new XText(this.ShortDescription).ToString().Replace("\"", "&quot;"),
					this.FlyoutXaml);
			}
		}

		public bool Installed
		{
			get
			{
				return _installed;
			}
			set
			{
				// Notifications fire only on a real change, and they include the three visibility
				// properties that read Installed.
				if (_installed != value)
				{
					_installed = value;
					if (this.Engine != null)
					this.Engine.Log(LogLevel.@verbose, string.Format("Set {0} Installed: {1}", this.ShortName, this.Installed));
					
					this.RaisePropertyChanged(() => Installed);
					this.RaisePropertyChanged(() => ChosenVisibility);
					this.RaisePropertyChanged(() => InstalledVisibility);
					this.RaisePropertyChanged(() => AvailableVisibility);
				}
			}
		}

	    public bool InstallEnabled
		{
		    get
		    {
                // Product HAS TO be installed on an 64-bit OS to install NTA
		        if (ShortName == "NTA")
		        {
                    // The "NTA" product can be enabled only on a 64-bit OS, whatever the stored
                    // flag says.
                    return Environment.Is64BitOperatingSystem && !MaintenanceExpired;
                }
                else
                {
                    
                    return _installEnabled && !MaintenanceExpired;
                }
            }
			set
			{
				_installEnabled = value;
			}
		}

		public bool Chosen
		{
			get;
			set;
		}

	    public bool MaintenanceExpired
		{
			get { return _maintenanceExpired; }
			set
			{
				_maintenanceExpired = value;
				RaisePropertyChanged(() => MaintenanceExpired);

				// Setting the flag back to false does not restore Install, Chosen or
				// InstallEnabled.
				if (!_maintenanceExpired) return;

				// This goes through the Install setter, so it also clears Install on every
				// dependent.
				Install = false;
				Chosen = false;
				InstallEnabled = false;
				RaisePropertyChanged(() => Chosen);

				// An installed product does not pass its expiry on to its dependents.
				if (Dependents == null || Installed) return;
				foreach (var dependent in Dependents)
				{
					dependent.MaintenanceExpired = true;
				}
			}
		}

		/// <summary>
		/// Used in the Features panel for product that are to be installed.
		/// </summary>
		public Visibility ChosenVisibility
		{
			get
			{
                if (this.Engine != null)
				    Engine.Log(LogLevel.@verbose, string.Format("ChosenVisibility:{0} Chosen:{1} Installed:{2}", this.ShortName, this.Chosen, this.Installed));
				return this.Chosen && !this.Installed ? Visibility.Visible : Visibility.Collapsed;
			}
		}

        public Visibility InstalledVisibility
        {
            get
            {
                if (this.Engine != null)
                    Engine.Log(LogLevel.@verbose, string.Format("InstalledVisibility:{0} Installed:{1}", this.ShortName, this.Installed));

                // An installed "DPA" product never shows the installed marker.
                if (this.Installed && this.ShortName == "DPA")
                {
                    return Visibility.Collapsed;
                }

                return this.Installed ? Visibility.Visible : Visibility.Collapsed;
            }
        }

		/// <summary>
		/// Used in the Features panel for product that are available.
		/// </summary>
		public Visibility AvailableVisibility
		{
			get
			{
                if (this.Engine != null)
				    Engine.Log(LogLevel.@verbose, string.Format("AvailableVisibility:{0} Chosen:{1} Installed:{2}", this.ShortName, this.Chosen, this.Installed));
				// An item counts as available only while it is not chosen, not installed and not a
				// bundle.
				return !this.Chosen && !this.Installed && !this.Bundle ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public Visibility InstallVisibility
		{
			get
			{
                // A bundle that is not chosen stays hidden; otherwise the marker shows only for a
                // product that is marked to install and not yet installed.
                if (this.Bundle && !this.Chosen)
                    return Visibility.Collapsed;

                if (this.Install && !this.Installed)
                    return Visibility.Visible;

				return Visibility.Collapsed;
			}
		}

		public Brush InstallColor
		{
			get
			{
				// A new brush is built on each read: light green when the product is marked to
				// install, transparent otherwise.
				return new SolidColorBrush(this.Install ? Color.FromRgb(235, 254, 208) : Colors.Transparent);
			}
		}

		public bool Bundle
		{
			get;
			set;
		}

		public IEnumerable<FeatureViewModel> Dependents
		{
			get;
			set;
		}

        public IEnumerable<FeatureViewModel> Providers
		{
			get;
			set;
		}

		public bool Install
		{
			get
			{
				if (this.Install_Getter == null)
				{
					throw new InvalidOperationException("Must setting Install's getter before calling it!");
				}
                // On a 32-bit OS "NTA" reads false even if the getter delegate returns true.
                var InstallProduct = this.Install_Getter();

                // Product HAS TO be installed on an 64-bit OS to install NTA
                if (InstallProduct && this.ShortName == "NTA")
                {
                     return Environment.Is64BitOperatingSystem;
                }
                else
                {
                    return InstallProduct;
                }
            }
			set
			{
				if (this.Install_Setter == null)
				{
					throw new InvalidOperationException("Must setting Install's setter before calling it!");
				}

				// The comparison uses the effective value, including the "NTA" rule, so repeated
				// assignments of the same value do nothing and raise no notifications.
				if (this.Install != value)
				{
					// An installed product can't be marked for install; the request is dropped
					// without calling the setter.
					if (value == true && this.Installed)
					{
						return;
					}

					// The delegate runs before the loops below, so if a chain of dependents or
					// providers leads back to this item, the Install != value check stops it
					// there, provided the getter reflects what the setter stored.
					this.Install_Setter(value);

					if (value == false && this.Dependents != null)
					{
						foreach (var dependent in this.Dependents)
						{
							// This recurses, so clearing one product also clears the dependents of
							// each dependent.
							dependent.Install = false;
						}
					}

					// If we make this product to be installed, we need also ensure/force
					// its prvoiders to be installed too.
					if (value == true && this.Providers != null)
					{
						// This recurses through the providers' own providers, so selecting one
						// product selects everything it needs.
						foreach (var provider in this.Providers)
						{
							// Automatically set the provider to install.
							provider.Install = true;
						}
					}

					this.RaisePropertyChanged(() => this.Install);
					this.RaisePropertyChanged(() => this.InstallColor);
				}
			}
		}
		#endregion // Public Propeties

		#region Public Fields
		/// <summary>
		/// The owner supplies this and Install_Setter; together they hold the real selection state
		/// that the Install property reads and writes.
		/// </summary>
		public Func<bool> Install_Getter;

		public Action<bool> Install_Setter;
		#endregion // Public Fields

	}
}
