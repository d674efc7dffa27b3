using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Diags.Extensions.Common.Util
{
	internal static class FilePurger
	{
		private static readonly ILogger log = Installer.GetLogger(typeof(FilePurger));

		/// <summary>
		/// Both base paths are expanded once, when the type first loads, and then compared by
		/// prefix without regard to case.
		/// </summary>
		private static readonly string OldValteMexLogFileBasePath = Environment.ExpandEnvironmentVariables(@"%ALLUSERSPROFILE%\Application Data\ValteMex\");
		private static readonly string ValteMexLogFileBasePath = Environment.ExpandEnvironmentVariables(@"%ProgramData%\ValteMex\");

		/// <summary>
		/// Rather than trying to identify the exact list of files which should remain untouched check the base path of the file and
		/// if it contains the ALLUSERSPROFILE path then just assume it is a new log that can be deleted by someone who has upgraded
		/// from a 2012.2 version (or some other version in Microsoft Operating Systems).
		/// </summary>
		/// <param name="file"><see cref="FileInfo"/> object to check. Note that <see cref="FileInfo"/> is used instead of <c>string</c> representing a file, because it is checked when processing <see cref="FileCopyTask.SourceFiles"/> through <see cref="DirectoryInfo.GetFiles(string,SearchOption)"/>.</param>
		/// <returns><see langword="true"/> if <paramref name="file"/> is a legacy ValteMex log file, <see langword="false"/> otherwise.</returns>
		public static bool IsTransientLogFile(FileInfo file)
		{
			//file name starting with u_ex.. is treated as a transient log file
			if (file.Name.StartsWith("u_ex", true, CultureInfo.InvariantCulture))
				return true;

			//Ignore configuration wizard files - look at uppercase file name for keywords as any new files introduced need to be ignored until a better pattern is available for us to match.
			string fileNameUppercase = file.Name.ToUpperInvariant();
			// Only files under the two base paths are matched by pattern; any name holding one of
			// these words stays non-transient there.
			if (fileNameUppercase.Contains("CONFIGURATIONWIZARD")
				|| fileNameUppercase.Contains("MSI")
				|| fileNameUppercase.Contains("INSTALL"))
				return false;

			if(	file.FullName.StartsWith(ValteMexLogFileBasePath, true, CultureInfo.InvariantCulture) ||
				file.FullName.StartsWith(OldValteMexLogFileBasePath, true, CultureInfo.InvariantCulture))
			{
				
				// Regex for the new style of SWIS archive files IE XXXX.log.1
				Regex T1 = new Regex(@"^.+\.log\.[0-9]+$", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
				// Matches rolled logs such as "Service.log.3", with digits only after the last
				// dot.
				if(T1.IsMatch(file.Name))
				{
					return true;
				}

				//Regex for the new style of Jobs log
				Regex T2 = new Regex(@"^.+\.Jobs_\[\d+\]\.log(?:\.\d+)?$", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
				// Matches names such as "Core.Jobs_[12].log" or "Core.Jobs_[12].log.4".
				if (T2.IsMatch(file.Name))
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Returns true only when the file was actually deleted; a young file, a non-transient file
		/// or a failed delete gives false and leaves the file for the caller.
		/// </summary>
		public static bool PurgeOldValteMexLogFile(FileInfo file, int maxAgeDays)
		{
			if (!IsTransientLogFile(file))
				return false;

			int ageDays = (int)(DateTime.Now - file.LastWriteTime).TotalDays;
			// The age is truncated to whole days and must be strictly greater; with maxAgeDays 10,
			// a file 10.9 days old is kept.
			if (ageDays <= maxAgeDays)
				return false;

			try
			{
				File.Delete(file.FullName);
				log.LogInformation(String.Format("Deleted log file '{0}', which was {1} days old.", file.FullName, ageDays));
				return true;
			}
			catch
			{
				// Delete failures are swallowed and logged at information level so collection goes
				// on.
				log.LogInformation(String.Format("Failed to delete log file '{0}', which was {1} days old.", file.FullName, ageDays));
				return false;
			}
		}
	}
}
