/*
 * Fetches update data over HTTP: a version string, a gzip-compressed catalog read as text, and an
 * installer file saved to a fixed path under the all-users profile. Every public method gets its
 * stream from GetResponseStream, logs the elapsed time and returns null instead of throwing when
 * any exception occurs. The two catalog addresses come from assembly config settings. The
 * installer address is passed in by the caller; in Updater it is the URI of the catalog entry
 * chosen by IsUpdateAvailable.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Configuration;

namespace ValteMex.Orion.ActiveDiagnostics.Update.Helpers
{
	/// <summary>
	/// The download helper class.
	/// </summary>
	internal static class DownloadHelper
	{
		private static readonly Log Log = new Log();

		/// <summary>
		/// Expanded once when the type is initialized, so every download overwrites this same file.
		/// </summary>
		private static readonly string ActiveDiagnosticsInstallerPath = Environment.ExpandEnvironmentVariables(@"%ALLUSERSPROFILE%\Application Data\ValteMex\Installers\ValteMexActiveDiagnostics.msi");

		/// <summary>
		/// Milliseconds. It limits the wait for the response and also each single read or write on
		/// the response stream, so a large download can run longer than this as long as no single
		/// read stalls.
		/// </summary>
		private const int RequestTimeout = 5000;

		private const string UpdateCatalogUriSettingName = "UpdateCatalogUri";
		private const string UpdateCatalogVersionUriSettingName = "UpdateCatalogVersionUri";
		

		/// <summary>
		/// Download latest Active Diagnostics update from ValteMex server.
		/// </summary>
		/// <param name="address"></param>
		/// <returns>The path where the update file is saved.</returns>
		public static string DownloadUpdate(string address)
		{
			try
			{
				Log.InfoFormat("Downloading ValteMex Active Diagnostics update from Uri: {0}", address);

				var downloadStartTime = DateTime.Now;

				using (var responseStream = GetResponseStream(address))
				{
					if (responseStream == null)
					{
						Log.ErrorFormat("Cannot read catalog version from URL: '{0}', response stream is null", address);
						return null;
					}

					// File.Open creates the file but not missing folders, so the installer folder
					// is created first.
					var directory = Path.GetDirectoryName(ActiveDiagnosticsInstallerPath);
					if (string.IsNullOrWhiteSpace(directory) == false && Directory.Exists(directory) == false)
					{
						Directory.CreateDirectory(directory);
					}

					// FileMode.Create truncates any earlier installer at this path before the new
					// content is copied in.
					using (var fileStream = File.Open(ActiveDiagnosticsInstallerPath, FileMode.Create, FileAccess.Write))
					{
						responseStream.CopyTo(fileStream);

						Log.InfoFormat("Completed downloading of Active Diagnostics update. It is available by the path: '{0}'. Total execution time: {1} ms", ActiveDiagnosticsInstallerPath, (DateTime.Now - downloadStartTime).TotalMilliseconds);
					}

					// This runs after the file stream is disposed, so the content has been flushed
					// by the time the caller gets the path.
					return ActiveDiagnosticsInstallerPath;
				}
			}
			catch (Exception ex)
			{
				Log.Error("Error while downloading the latest version of Active Diagnostics.", ex);

				return null;
			}
		}
		
		public static string GetCatalogVersionContent()
		{
			try
			{
				var address = AssemblyConfigSetting.AssemblyConfigFile().GetSetting(UpdateCatalogVersionUriSettingName);

				Log.InfoFormat("Downloading catalog version information from URI: '{0}'", address);

				var downloadStartTime = DateTime.Now;

				using (var responseStream = GetResponseStream(address))
				{
					if (responseStream == null)
					{
						Log.ErrorFormat("Cannot read catalog version from URL: '{0}', response stream is null", address);
						return null;
					}

					// Reads the whole body as text, using StreamReader's default UTF-8 decoding
					// with byte-order-mark detection.
					using (var reader = new StreamReader(responseStream))
					{
						var versionString = reader.ReadToEnd();

						Log.InfoFormat("Completed downloading of catalog version information. Total execution time: {0} ms", (DateTime.Now - downloadStartTime).TotalMilliseconds);

						return versionString;
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error("Error while reading product catalog version", ex);

				return null;
			}
		}

		public static string GetCatalogContent()
		{
			try
			{
				var address = AssemblyConfigSetting.AssemblyConfigFile().GetSetting(UpdateCatalogUriSettingName);

				Log.InfoFormat("Downloading product catalog information from URI: '{0}'", address);

				var downloadStartTime = DateTime.Now;

				using (var responseStream = GetResponseStream(address))
				{
					if (responseStream == null)
					{
						Log.ErrorFormat("Cannot read product catalog from URL: '{0}', response stream is null", address);
						return null;
					}

					// The catalog is expected to be gzip-compressed. A plain body makes the read
					// throw, and the catch below turns that into null.
					using (var gZipStream = new GZipStream(responseStream, CompressionMode.Decompress))
					using (var reader = new StreamReader(gZipStream))
					{
						var catalogContent = reader.ReadToEnd();

						Log.InfoFormat("Completed downloading of product catalog information. Total execution time: {0} ms", (DateTime.Now - downloadStartTime).TotalMilliseconds);

						return catalogContent;
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error("Error while reading product catalog", ex);

				return null;
			}
		}

		private static Stream GetResponseStream(string requestUri)
		{
			// The cast requires an http or https address. Other schemes, or a null address, throw
			// here, and each caller's catch returns null.
			var request = (HttpWebRequest)WebRequest.Create(requestUri);
			request.Timeout = RequestTimeout;
			request.ReadWriteTimeout = RequestTimeout;

			// A non-success HTTP status makes GetResponse throw a WebException, so callers see
			// HTTP failures through their catch blocks rather than their null checks.
			return request.GetResponse().GetResponseStream();
		}
	}
}
