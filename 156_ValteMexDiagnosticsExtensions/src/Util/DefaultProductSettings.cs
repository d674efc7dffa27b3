/*
 * Default product settings that subclasses can override. The output file is a zip on the desktop
 * named from a prefix, a timestamp and the machine name. The state folder is the directory of the
 * executing assembly, and the proxy is the system default. The protected helpers build the file
 * name and drop empty parts.
 */
using System;
using System.Linq;
using System.IO;
using System.Net;
using System.Reflection;

using Microsoft.Extensions.Logging;

using ValteMex.Diagnostics.Extensions;
using ValteMex.Diagnostics.Extensions.Util;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Diagnostics.Extensions.Util
{
	/// <summary>
	/// Contains default values for many properties that might need to be overridden by
	/// various Diagnostics products. Allows for simple platform-level properties 
	/// (such as DiagnosticsSelectionStateFolder) to be overriden without subclassing
	/// this class.
	/// </summary>
	public class DefaultProductSettings : IProductSettings
	{
		private static readonly ILogger Log = Installer.GetLogger<DefaultProductSettings>();

		#region IProductSettings Members

		public virtual string DefaultOutputFile
		{
			get
			{
				// When the machine name is null the file name is just the prefix and timestamp
				// joined by a space, plus ".zip".
				return FullPathToDesktop(GetDescriptiveFileName("SWDiagnostics", GetTimeStamp(), GetMachineName()));
			}
		}

		public virtual string DiagnosticsSelectionStateFolder
		{
			get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); }
		}

		public virtual IWebProxy HttpWebProxy
		{
			get
			{
				// The system proxy is used only when no default proxy is set.
				return WebRequest.DefaultWebProxy ?? WebRequest.GetSystemWebProxy();
			}
		}

		protected static string FullPathToDesktop(string fileName)
		{
			return Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
				fileName);
		}

		protected static string GetDescriptiveFileName(params string[] nameParts)
		{
			return string.Join(" ", nameParts.Where(p => !string.IsNullOrEmpty(p))) + ".zip";
		}

		protected static string GetMachineName()
		{
			string name = null;
			try
			{
				name = Environment.MachineName;
			}
			catch (InvalidOperationException ex)
			{
				// The failure is only logged; null goes back, and GetDescriptiveFileName leaves it
				// out.
				Log.LogWarning($"Cannot obtain machine name. Error: {ex}");
			}

			return name;
		}

		protected static string GetTimeStamp()
		{
			// Local time in this fixed-width form makes file names sort in time order.
			return DateTime.Now.ToString("yyyyMMdd-HHmmss");
		}

		#endregion
	}
}
