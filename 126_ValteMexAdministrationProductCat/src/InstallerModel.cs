/*
 * Describes one installer package for JSON use: where it is stored, its size and checksum, install
 * type, product and upgrade codes, install and uninstall command lines, and its disk and memory
 * needs. Apart from plain properties, the only logic is a lazily created empty default for
 * OsVersions and a multi-line text summary in ToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.ProductCatalog.Model
{
	[Serializable]
	public sealed class InstallerModel
	{
		/// <summary>
		/// Backing field for OsVersions; it stays null until the getter replaces it with an empty
		/// sequence.
		/// </summary>
		private IEnumerable<OsVersions> osVersions;

		public IEnumerable<ConditionBase> Conditions { get; set; }

		public string Name { get; set; }

		public string DisplayName { get; set; }

		[Obsolete("Will be removed, Use PlatformCondition instead.")]
		public Platform Cpu { get; set; }

		public Uri Repository { get; set; }

		public Int64 Size { get; set; }

		public string Checksum { get; set; }

		public string UpgradeCode { get; set; }

		public string ProductCode { get; set; }

		public string PackageFamily { get; set; }

		/// <summary>
		/// Newtonsoft's VersionConverter stores the version as its string, so "1.2.3" keeps its
		/// three components.
		/// </summary>
		[JsonConverter(typeof(VersionConverter))]
		public Version Version { get; set; }

		public ResourceType InstallType { get; set; }

		public string CommandLine { get; set; }

		public string Uninstall { get; set; }

		[Obsolete("Will be removed, Use OperatingSystemCondition instead.")]
		public IEnumerable<OsVersions> OsVersions
		{
			get { return osVersions ?? (osVersions = Enumerable.Empty<OsVersions>()); }
			set { osVersions = value; }
		}

		public Int32 RequiredInstallationSpaceMbytes { get; set; }

		public Int32 RequiredMemoryInMbytes { get; set; }
		
		public InstallationLocation InstallationLocation { get; set; }

		public bool SkipFilesInUseDialog { get; set; }

		public override string ToString()
		{
			var builder = new StringBuilder();
			builder.AppendLine($"Installer: {this.Name}");
			builder.AppendLine($"DisplayName: {this.DisplayName}");
			builder.AppendLine($"[Obsolete] Cpu: {this.Cpu.ToString()}");
			builder.AppendLine($"Repository: {this.Repository}");
			builder.AppendLine($"Size: {this.Size.ToString()}");
			builder.AppendLine($"Checksum: {this.Checksum}");
			// The OsVersions getter never returns null, so string.Join gets an empty sequence and
			// prints nothing after the label.
			builder.AppendLine($"[Obsolete] OS versions: {string.Join(", ", this.OsVersions)}");
			builder.AppendLine($"Required installation size [MB]: {this.RequiredInstallationSpaceMbytes.ToString()}");
			builder.AppendLine($"Required memory [MB]: {this.RequiredMemoryInMbytes.ToString()}");
			return builder.ToString();
		}
	}
}
