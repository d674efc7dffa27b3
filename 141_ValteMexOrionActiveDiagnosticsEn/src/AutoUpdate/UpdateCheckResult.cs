/*
 * The outcome of an update check, created only through two internal factory methods. Its
 * properties have private setters, so code outside the class cannot change them.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Engine.AutoUpdate
{
	using System;

	public class UpdateCheckResult
	{
		public bool IsUpdateAvailable
		{
			get; private set;
		}

		public string DownloadUrl
		{
			get; private set;
		}

		public string ReleaseNotes
		{
			get; private set;
		}

		internal static UpdateCheckResult NoUpdate()
		{
			return new UpdateCheckResult { IsUpdateAvailable = false };
		}

		/// <summary>
		/// The download URL must not be null, but release notes may be null, which is what
		/// UpdateChecker passes.
		/// </summary>
		internal static UpdateCheckResult UpdateAvailable(string downloadUrl, string releaseNotes)
		{
			if (downloadUrl == null)
			{
				throw new ArgumentNullException("downloadUrl");
			}

			return new UpdateCheckResult { IsUpdateAvailable = true, DownloadUrl = downloadUrl, ReleaseNotes = releaseNotes };
		}
	}

}
