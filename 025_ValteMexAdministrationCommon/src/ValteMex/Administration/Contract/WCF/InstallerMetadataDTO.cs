/*
 * WCF data contract for installer metadata, converted to the catalog model by ToInstallerMetadata.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Administration.ProductCatalog.Model.Metadata;

namespace ValteMex.Administration.Contract.WCF
{
	[DataContract]
	public class InstallerMetadataDto
	{
		[DataMember]
		public Version Version { get; set; }
		[DataMember]
		public string Uri { get; set; }
		[DataMember]
		public string Checksum { get; set; }

		/// <summary>
		/// Uri is parsed as relative or absolute, so a relative path passes; a null Uri makes the
		/// Uri constructor throw.
		/// </summary>
		public InstallerMetadata ToInstallerMetadata()
		{
			return new InstallerMetadata
			{
				Version = Version,
				Uri = new Uri(Uri, UriKind.RelativeOrAbsolute),
				Checksum = Checksum
			};
		}
	}
}
