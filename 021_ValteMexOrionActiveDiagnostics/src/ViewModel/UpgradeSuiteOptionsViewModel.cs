/*
 * Backs the upgrade-options step, where the user either takes the latest version of every module
 * or picks one per module. GetExecutionContext turns that choice into an upgrade context. Each
 * catalog model is wrapped in a per-module view model that writes its selection back to the shared
 * model. Their change events are relayed so IsUpgradeActionSelected refreshes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Engine;
using ValteMex.Orion.ActiveDiagnostics.Model;
using Resources = ValteMex.Orion.ActiveDiagnostics.Strings.Resources;
using ValteMex.Diagnostics.ViewModel;

namespace ValteMex.Orion.ActiveDiagnostics.ViewModel
{
	internal class UpgradeSuiteOptionsViewModel : ViewModelBase
	{
		private readonly IList<ModuleVersionCatalogModel> _catalog;

		private TargetVersionOptions _targetVersionOption = TargetVersionOptions.LatestVersion;

		public UpgradeSuiteOptionsViewModel(IList<ModuleVersionCatalogModel> catalog)
		{
			if (catalog == null) throw new ArgumentNullException("catalog");

			_catalog = catalog;

			Modules = _catalog.Select(m => new ModuleVersionsViewModel(m)).ToList();

			foreach (ModuleVersionsViewModel module in Modules)
			{
				module.PropertyChanged += Module_PropertyChanged;
			}
		}
		 
		public string UpgradeToLatestCaption
		{
			get
			{
				string template = Resources.Wizard_UpgradeOption_LatestVersion;
				if (Modules.Any())
				{
					// Appends friendly names with latest versions, for example "(Core 2.0, Network
					// 1.3)". The Any check keeps Aggregate from failing on an empty list.
					template += " (" + Modules.Select(p => string.Format("{0} {1}", p.ModuleName, p.LatestVersion)).Aggregate((acc, val) => acc + ", " + val) + ")";
				}

				return template;
			}
		}

		public static string AdvancedUpgradeCaption
		{
			get { return Resources.Wizard_UpgradeOption_CustomVersion; }
		}

		public TargetVersionOptions TargetVersionOption
		{
			get { return _targetVersionOption; }
			// ShowVersionDetails and IsUpgradeActionSelected derive from this field, so they are
			// announced too.
			set
			{
				_targetVersionOption = value;
				OnPropertyChanged("TargetVersionOption");
				OnPropertyChanged("ShowVersionDetails");
				OnPropertyChanged("IsUpgradeActionSelected");
			}
		}

		public bool ShowVersionDetails
		{
			get
			{
				return _targetVersionOption == TargetVersionOptions.CustomVersion;
			}
		}

		public bool IsUpgradeActionSelected
		{
			get
			{
				// The latest option always counts as an upgrade. In custom mode, at least one
				// module must have a real version rather than the do-not-upgrade entry.
				return _targetVersionOption == TargetVersionOptions.LatestVersion ||
						Modules.Any(m => m.SelectedVersion.Item != null);
			}
		}

		public IList<ModuleVersionsViewModel> Modules { get; private set; }

		public ISuiteExecutionContext GetExecutionContext()
		{
			// Takes each chosen version with its dependencies, groups them by module name and
			// keeps the highest version. If A 2.0 needs B 1.5 and B 1.4 was picked, B 1.5 is used.
			// Do-not-upgrade modules are left out unless a chosen version depends on them.
			var modules = (from mv in
							(_targetVersionOption == TargetVersionOptions.LatestVersion
								? _catalog.Select(m => m.LatestVersion)
								: _catalog.Where(m => m.SelectedVersion != null).Select(m => m.SelectedVersion)
							).SelectMany(mv => mv.Dependencies.Union(new[] { mv }))
					   group mv by mv.ModuleName into g
					   select new ModuleInfo { ModuleName = g.Key, Version = g.Select(v => v.Version).Max() }).ToList();

			return new ExecutionContextFactory().CreateUpgradeContext(modules);
		}

		private void Module_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged("IsUpgradeActionSelected");
		}

		internal enum TargetVersionOptions
		{
			LatestVersion,
			CustomVersion
		}

		public class ModuleVersionsViewModel : ViewModelBase
		{
			private readonly ModuleVersionCatalogModel _module;
			private VersionItem _selectedVersion;

			public ModuleVersionsViewModel(ModuleVersionCatalogModel module)
			{
				_module = module;

				// Versions are listed newest first, and the collection initializer then appends
				// the do-not-upgrade entry, marked by its null Item.
				Versions = new List<VersionItem>(
					from v in module.Versions
					orderby v.Version descending
					select new VersionItem(v.Version.ToString(), v))
				{
					new VersionItem(Resources.Wizard_UpgradeOption_DoNotUpgrade, null)
				};

				// Starts on the newest version, or on do-not-upgrade when there are none. The
				// model is not written here because it already starts at its latest version.
				_selectedVersion = Versions.FirstOrDefault();
			}

			public string ModuleName
			{
				get { return _module.FriendlyName; }
			}

			public VersionItem SelectedVersion
			{
				get
				{
					return _selectedVersion;
				}
				set
				{
					_selectedVersion = value;
					// Writing through keeps the catalog model's SelectedVersion, which
					// GetExecutionContext reads, in step with the view.
					_module.SelectedVersion = _selectedVersion == null ? null : _selectedVersion.Item;
					OnPropertyChanged("SelectedVersion");
				}
			}

			public Version LatestVersion
			{
				get { return _module.LatestVersion.Version; }
			}

			public IList<VersionItem> Versions { get; private set; }
		}

		public class VersionItem
		{
			public VersionItem(string caption, ModuleVersion item)
			{
				Caption = caption;
				Item = item;
			}

			public string Caption { get; private set; }

			public ModuleVersion Item { get; private set; }
		}
	}
}
