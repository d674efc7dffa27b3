/*
 * Builds a plain-text system report in a caller-owned StringBuilder: each Fill method appends
 * tab-indented lines for one topic and runs its probe through AddInfo, so a failing probe adds a
 * fallback line rather than throwing. The methods share only the builder, so callers pick which
 * sections appear and in what order.
 */
using System;
using System.Data.SqlClient;
using System.Management;
using System.Net;
using System.Text;

namespace ValteMex.Netflow.Utils
{
	public class SysInfoBase
	{
		/// <summary>
		/// The action writes straight into sb, so lines it appended before an exception stay in the
		/// output, followed by onExceptionMsg and the exception message.
		/// </summary>
		public void AddInfo(StringBuilder sb, Action<StringBuilder> action, string onExceptionMsg)
		{
			try
			{
				action(sb);
			}
			catch (Exception e)
			{
				sb.AppendLine(onExceptionMsg);
				sb.Append("Exception: ").AppendLine(e.Message);
			}
		}

		/// <summary>
		/// Only the server part is extracted, so the rest of the connection string never reaches
		/// the report; a malformed string throws here and is reported by AddInfo in
		/// FillOrionDBServer.
		/// </summary>
		private string GetDataSource(string connectionString)
		{
			SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder(connectionString);
			return csb.DataSource;
		}

		public void FillServerInfoInfo(StringBuilder builder)
		{
			AddInfo(builder, (sb) =>
			{
				string hostName = Dns.GetHostName();
				sb.AppendFormat("\tLocal Host Name: {0}", hostName).AppendLine();
			},
				"\tUnable to get server host name.");
		}

		public void FillWindowsVersion(StringBuilder builder)
		{
			AddInfo(builder, (sb) =>
			{
				// http://msdn.microsoft.com/en-us/library/6sehtctf.aspx
				string windowsVersion = (string)RegistryHelper.GetRegistryValue(@"Software\Microsoft\Windows NT\CurrentVersion", "ProductName", null);
				string currentVersion = (string)RegistryHelper.GetRegistryValue(@"Software\Microsoft\Windows NT\CurrentVersion", "CurrentVersion", null);
				string csdVersion = (string)RegistryHelper.GetRegistryValue(@"Software\Microsoft\Windows NT\CurrentVersion", "CSDVersion", null);
				string processorArchitecture = (string)RegistryHelper.GetRegistryValue(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment", "PROCESSOR_ARCHITECTURE", null);
				// The casts above throw for a registry value of another type, and AddInfo then
				// writes only the fallback message instead of this line.
				sb.AppendFormat("\tWindows Version: {0} {1}({2}) Architecture = {3}", windowsVersion, currentVersion, csdVersion, processorArchitecture).AppendLine();
			},
				"\tUnable to get windows version");
		}

		public void FillTimeZone(StringBuilder builder)
		{
			AddInfo(builder, (sb) =>
			{
				TimeZone time = TimeZone.CurrentTimeZone;
				// The offset is taken for the current moment, so it includes the daylight-saving
				// shift only while daylight time is in effect.
				TimeSpan offset = time.GetUtcOffset(DateTime.Now);
				sb.AppendFormat("\tStandard time name: {0}", time.StandardName).AppendLine();
				sb.AppendFormat("\tDaylight saving time name: {0}", time.DaylightName).AppendLine();
				sb.AppendFormat("\tUTC offset: {0}", offset).AppendLine();
			},
				"\tUnable to get current timezone.");
		}

		public void FillProcessorInfo(StringBuilder builder)
		{
			AddInfo(builder, (sb) =>
			{
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("select Name, NumberOfCores, NumberOfLogicalProcessors from Win32_Processor");
				// Writes one block of three lines per returned processor instance.
				foreach (ManagementObject queryObj in searcher.Get())
				{
					sb.AppendFormat("\tProcessor: {0}", queryObj["Name"]).AppendLine();
					sb.AppendFormat("\tNumber Of Cores: {0}", queryObj["NumberOfCores"]).AppendLine();
					sb.AppendFormat("\tNumber Of Logical Processors: {0}", queryObj["NumberOfLogicalProcessors"]).AppendLine();
				}
			},
				"\tUnable to get processor information.");
		}

		public void FillDiskInfo(StringBuilder builder)
		{
			AddInfo(builder, (sb) =>
			{
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select Name, FreeSpace, Capacity, Compressed, FileSystem from Win32_Volume");
				foreach (ManagementObject queryObj in searcher.Get())
				{
					// Volumes with no FreeSpace value are skipped; the format places Name,
					// FileSystem and the optional " Compressed" suffix before free space and
					// capacity, e.g. "Disk C:\ (NTFS) = 100 out of 500", and a null or false
					// Compressed gives no suffix.
					if (queryObj["FreeSpace"] != null)
						sb.AppendFormat("\tDisk {0} ({3}{4}) = {1} out of {2}", queryObj["Name"], queryObj["FreeSpace"], queryObj["Capacity"], queryObj["FileSystem"], (queryObj["Compressed"] as bool? == true) ? " Compressed": "").AppendLine();
				}
			},
				"\tUnable to get disk information.");
		}

		public void FillMemoryInfo(StringBuilder builder)
		{
			AddInfo(builder, (sb) =>
			{
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("select FreePhysicalMemory, FreeVirtualMemory, TotalVirtualMemorySize, TotalVisibleMemorySize from Win32_OperatingSystem");
				foreach (ManagementObject queryObj in searcher.Get())
				{
					// Win32_OperatingSystem reports these sizes in kilobytes, unlike the byte
					// counts in the disk lines.
					sb.AppendFormat("\tPhysical Memory: {0} (Free: {1})", queryObj["TotalVisibleMemorySize"], queryObj["FreePhysicalMemory"]).AppendLine();
					sb.AppendFormat("\tVirtual Memory: {0} (Free: {1})", queryObj["TotalVirtualMemorySize"], queryObj["FreeVirtualMemory"]).AppendLine();
				}
			},
				"\tUnable to get memory information.");
		}

		public void FillOrionDBServer(StringBuilder builder, string connectionString)
		{
			AddInfo(builder, (sb) =>
			{
				sb.AppendFormat("\tOrion Data Source: {0}", GetDataSource(connectionString)).AppendLine();
			},
				"\tUnable to parse Orion DB connection string.");
		}
	}
}
