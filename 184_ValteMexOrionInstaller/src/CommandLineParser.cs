using System;
using System.IO;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ValteMex.Orion.InstallerServices;

namespace ValteMex.Orion.Installer
{
	/// <summary>
	/// Parses a Model to find the command line arguments.
	/// </summary>
	internal class CommandLineParser
	{
		private readonly Model model;
		private string parentExePath;

		/// <summary> Initializes a new instance of the <see cref="CommandLineParser" /> class. </summary>
		/// <param name="model"> The model. </param>
		public CommandLineParser(Model model)
		{
			this.model = model;
		}

		/// <summary>
		/// Parse the command line for the model.
		/// </summary>
		public void Parse()
		{
			string[] args = this.model.Command.GetCommandLineArgs();

			// Silent installs default to SQL Server Express; an -EXPRESS argument later in the
			// loop can still set the same value, and nothing on the command line resets it to
			// None.
			this.model.CommandLineSqlServerSelection = (this.model.IsSilentInstall ? SqlServerSelection.SqlServerExpress : SqlServerSelection.None);
			foreach (string argument in args)
			{
				if (argument.Contains("="))
				{
					string[] keyAndValue = argument.Split(new[] { '=' }, 2);
					this.ParseArgument(keyAndValue[0], keyAndValue[1]);
				}
				else
				{
					this.ParseArgument(argument);
				}
			}

			// These run after the loop because -PARENTEXE may appear anywhere among the arguments
			// and both calls read the resolved path.
			this.SetBootstrapperFileName();
			this.ExtractBootstrapperId();
		}

		private void SetBootstrapperFileName()
		{
			string bootstrapperExePath = this.GetBootstrapperExePath();
			string bootstrapperFileName = Path.GetFileName(bootstrapperExePath);

			this.model.BootstrapperFilename = bootstrapperFileName;
			this.model.Engine.Log(LogLevel.Verbose, "BootstrapperFilename = " + this.model.BootstrapperFilename);
		}

		/// <summary>
		/// Parse a single command line argument with a name and no value.
		/// </summary>
		private void ParseArgument(string name)
		{
			this.model.Engine.Log(LogLevel.Verbose, string.Format("Command line argument: {0}", name));
			// Names match case-insensitively, with either '-' or '/' as prefix; unknown names are
			// logged and ignored.
			switch (name.ToUpperInvariant())
			{
				case "-NOUPDATE":
				case "/NOUPDATE":
				case "-UNINSTALL":
				case "/UNINSTALL":
					// -UNINSTALL has the same effect here as -NOUPDATE.
					this.model.Update = false;
					break;
				case "-EXPRESS":
				case "/EXPRESS":
					this.model.CommandLineSqlServerSelection = SqlServerSelection.SqlServerExpress;
					break;
				default:
				{
					// don't do anything
					break;
				}
			}
		}

		/// <summary>
		/// Parse a single command line argument that has a name and a value.
		/// </summary>
		private void ParseArgument(string name, string value)
		{
			this.model.Engine.Log(LogLevel.Verbose, string.Format("Command line argument: {0} = '{1}'", name, value));
			switch (name.ToUpperInvariant())
			{
				case "-SESSIONID":
				case "/SESSIONID":
					this.model.SessionId = value;
					break;
				case "-CFG":
				case "/CFG":
					this.LocateConfigurationWizardSettingsFile(value);
					break;
				case "-INSTALLFOLDER":
				case "/INSTALLFOLDER":
					// A rooted value is kept as given; a relative one is resolved against the
					// current directory, so "Orion" run from C:\Temp gives C:\Temp\Orion.
					this.model.InstallDirectory = Path.Combine(Environment.CurrentDirectory, value);
					break;
				case "-FEATURES":
				case "/FEATURES":
					// Names are added exactly as split, with no trimming, and a repeated -FEATURES
					// appends to the names already collected.
					string[] features = value.Split(',');
					foreach (string feature in features)
					{
						this.model.CommandLineFeatureNames.Add(feature);
					}

					break;
				case "-PARENTEXE":
				case "/PARENTEXE":
					this.parentExePath = value;
					break;
				case "-API":
				case "/API":
					this.model.BootstrapperApiBaseUrl = value;
					break;
				case "-ID":
				case "/ID":
					this.model.BootstrapperId = value;
					break;
				case "-DISABLECOMPATIBILITYCHECKS":
				case "/DISABLECOMPATIBILITYCHECKS":
					this.model.DisableCompatibilityChecks = true;
					break;
				default:
				{
					// don't do anything
					break;
				}
			}
		}

		/// <summary>
		/// An empty value leaves the setting unchanged. A relative name is resolved when the
		/// argument is parsed, against the -PARENTEXE path only if that argument came earlier,
		/// otherwise against the bundle source.
		/// </summary>
		private void LocateConfigurationWizardSettingsFile(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return;
			}

			if (Path.IsPathRooted(fileName))
			{
				this.model.ConfigurationWizardSettingsFileName = fileName;
				return;
			}

			// It isn't an absolute path, so look for it in the same directory as the parent executable.
			string bootstrapperExePath = this.GetBootstrapperExePath();
			string root = Path.GetDirectoryName(bootstrapperExePath);
			this.model.ConfigurationWizardSettingsFileName = Path.Combine(root, fileName);
		}

		private void ExtractBootstrapperId()
		{
			// An explicit -ID wins; extraction from the executable is only attempted when none was
			// given.
			if (string.IsNullOrEmpty(this.model.BootstrapperId))
			{
				try
				{
					string bootstrapperExePath = this.GetBootstrapperExePath();
					this.model.BootstrapperId = BootstrapperIdExtractor.ExtractBootstrapperId(bootstrapperExePath);
				}
				catch (Exception exception)
				{
					// A failed extraction is logged and leaves the ID null instead of stopping
					// setup.
					this.model.Engine.Log(LogLevel.Error, "Failed to extract unique bootstrapper ID: " + exception.Message);
					this.model.BootstrapperId = null;
				}
			}
		}

		/// <summary>
		/// -PARENTEXE takes precedence over the Burn variable holding the bundle's original
		/// location.
		/// </summary>
		private string GetBootstrapperExePath()
		{
			if (string.IsNullOrEmpty(parentExePath))
			{
				return this.model.Engine.StringVariables["WixBundleOriginalSource"];
			}

			return this.parentExePath;
		}
	}
}
