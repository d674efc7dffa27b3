/*
 * Result of an installer lookup: its version, download address and checksum.
 */
using System;

namespace ValteMex.Administration.ProductCatalog.Model.Metadata
{
	public class InstallerMetadata
	{
		public Version Version { get; set; }

		public Uri Uri { get; set; }

		public string Checksum { get; set; }

	}
}
