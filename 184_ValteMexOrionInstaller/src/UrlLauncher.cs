/*
 * Opens a URI through the shell's default handler while the main view shows a wait cursor, and
 * shows a DownloadUnavailableDialog naming the URI if starting the process throws.
 */
using System.Diagnostics;
using System.Windows.Input;
using ValteMex.Orion.Installer.Pages;

namespace ValteMex.Orion.Installer
{
	class UrlLauncher
	{
		public static void LaunchUrl(string uri)
		{
			var previousCursor = OrionBootstrapperApplication.View.Cursor;
			OrionBootstrapperApplication.View.Cursor = Cursors.Wait;
			try
			{
				new Process
				{
					StartInfo =
					{
						FileName = uri,
						UseShellExecute = true,
						Verb = "open"
					}
				}.Start();
			}
			catch
			{
				OrionBootstrapperApplication.View.Cursor = previousCursor;
				var dialog = new DownloadUnavailableDialog(uri);
				dialog.ShowDialog();
			}
			finally
			{
				// Runs on success and after the dialog closes, so the cursor never stays on Wait.
				OrionBootstrapperApplication.View.Cursor = previousCursor;
			}
		}
	}
}
