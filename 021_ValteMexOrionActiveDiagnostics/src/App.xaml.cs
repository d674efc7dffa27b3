/*
 * Starts the diagnostics application. It first sets the locale and logging and adds a process-wide
 * handler that logs unhandled exceptions, then reads the command-line arguments in order. A
 * "-silent" or "/silent" argument loads every diagnostic suite, filters them for the default
 * execution context and runs them on a worker task. After that run the application shuts down
 * without showing a window. Otherwise "language=" arguments set the thread cultures, software
 * rendering is forced, and the main window is shown. Its view model uses a fresh-install context
 * when "-fresh" or "/fresh" is passed, and the default context otherwise.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Engine;
using ValteMex.Orion.ActiveDiagnostics.Model;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.ActiveDiagnostics.View;
using ValteMex.Orion.ActiveDiagnostics.ViewModel;
using ValteMex.Orion.Core.Common.i18n;

namespace ValteMex.Orion.ActiveDiagnostics
{
	internal partial class App : Application
	{
		public const int DefaultIgnoreLogFilesOlderThanDays = 5;

		private static readonly Log log = new Log();

		protected override void OnStartup(StartupEventArgs e)
		{
			LocaleThreadState.EnsurePrimaryLocale();
			Log.Configure("");
			// Process scope changes only this process's environment, and it is set before any
			// diagnostics run in it.
			Environment.SetEnvironmentVariable("_SWI_SkipWindowsSqlValidation", "true", EnvironmentVariableTarget.Process);
			// The handler only logs. If the thrown object is not an Exception, ex is null and the
			// logged message ends after the colon.
			AppDomain.CurrentDomain.UnhandledException += delegate (object sender, UnhandledExceptionEventArgs eventArgs)
			{
				Exception ex = eventArgs.ExceptionObject as Exception;
				log.Error("Unhandled exception: " + ex?.Message, ex);
			};
			// A silent run happens inside this call, before any window exists.
			ProcessCommandlineParameters(e.Args, out var isSilent);
			if (isSilent)
			{
				Shutdown();
				return;
			}
			RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
			ActiveDiagnosticsViewModel settingsVm = new ActiveDiagnosticsViewModel(new ModuleVersionCatalog[0], GetDefaultContext(e.Args));
			settingsVm.LoadSuites();
			new MainWindow
			{
				DataContext = settingsVm
			}.Show();
		}

		/// <summary>
		/// Arguments are handled left to right. With ["language=fr-FR", "/silent"] the culture is
		/// set and then the silent run uses it. With ["/silent", "language=fr-FR"] the loop breaks
		/// first, so the language is never applied. A failed silent run is rethrown, so OnStartup
		/// never reaches Shutdown.
		/// </summary>
		private static void ProcessCommandlineParameters(string[] args, out bool isSilent)
		{
			isSilent = false;
			if (args.Length == 0)
			{
				return;
			}
			foreach (string arg in args)
			{
				if (string.Equals(arg, "-silent", StringComparison.OrdinalIgnoreCase) || string.Equals(arg, "/silent", StringComparison.OrdinalIgnoreCase))
				{
					log.Debug((object)"Running active diagnostic in silent mode!");
					try
					{
						RunSilent();
					}
					catch (Exception ex)
					{
						log.Error("Error while executing silent active diagnostic.", ex);
						throw;
					}
					isSilent = true;
					break;
				}
				string languageStr = "language=";
				// The match can be anywhere in the argument. "--language=fr" gives index 2 and the
				// value "fr".
				int languageStrIndex = arg.IndexOf(languageStr, StringComparison.OrdinalIgnoreCase);
				int languageStrLength = languageStr.Length;
				if (languageStrIndex <= -1)
				{
					continue;
				}
				// For "language=fr-FR" the index is 0 and the length is 9, so Substring(9, 14 - 0
				// - 9) yields "fr-FR".
				string languageValue = arg.Substring(languageStrIndex + languageStrLength, arg.Length - languageStrIndex - languageStrLength);
				try
				{
					CultureInfo culture = new CultureInfo(languageValue);
					Thread.CurrentThread.CurrentUICulture = culture;
					Thread.CurrentThread.CurrentCulture = culture;
				}
				catch (Exception ex)
				{
					log.Error((object)string.Format("During setting required culture happened following exception: {0}", ex));
					MessageBox.Show(string.Format(Strings.Resources.LIBCODE_PS0_96, ex), Strings.Resources.Wizard_WindowTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
				}
			}
		}

		private static void RunSilent()
		{
			DiagnosticLoader loader = new DiagnosticLoader();
			var allDiagnosticSuites = loader.LoadAllDiagnosticSuites();
			var context = new ExecutionContextFactory().GetDefaultContext();
			DiagnosticSelector selector = new DiagnosticSelector();
			var diagnosticSuites = selector.FilterDiagnosticNodes(allDiagnosticSuites, context);
			// Wait blocks the startup thread until every selected suite has run. A failure inside
			// the task surfaces as an AggregateException.
			Task.Factory.StartNew(delegate
			{
				DiagnosticEngine.RunDiagnostics(diagnosticSuites, context);
			}).Wait();
		}

		private static ISuiteExecutionContext GetDefaultContext(string[] args)
		{
			if (IsFreshInstallScenarionAvailabile(args))
			{
				return new ExecutionContextFactory().CreateFreshInstallContext();
			}
			return new ExecutionContextFactory().GetDefaultContext();
		}

		private static bool IsFreshInstallScenarionAvailabile(string[] args)
		{
			// The pattern is anchored and case-insensitive, so "/FRESH" matches but
			// "-freshinstall" does not.
			Regex rx = new Regex("^[/-]fresh$", RegexOptions.IgnoreCase);
			return args != null && args.Any(rx.IsMatch);
		}
	}
}
