/*
 * Pairs a catalog's data version with the token set used to query catalog JSON, as a data contract
 * with explicit member names and order. The Swa and Falcon groups each hold a version, URL and
 * checksum, and the Swa group is marked obsolete.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Administration.ProductCatalog.Model.Metadata;

namespace ValteMex.Administration.ProductCatalog.Model
{
	[Serializable]
	[DataContract]
	public class ProductCatalogVersion
	{
		/// <summary>
		/// Defaults to the internal package template, so a version built by
		/// MetadataAccessor.TryGetProductCatalogVersion matches default-branch packages of any
		/// stage.
		/// </summary>
		[DataMember(Name = "Tokens", IsRequired = true, Order = 3)]
		public SelectTokens Tokens { get; set; } = new SelectTokens();

		#region Version mapping

		/// <summary>
		/// MetadataAccessor copies this from ProductCatalogModel.Version; the data contract marks
		/// it as required.
		/// </summary>
		[DataMember(Name = "DataVersion", IsRequired = true, Order = 2)]
		public int DataVersion { get; set; }

		[DataMember(Name = "SwaVersion", IsRequired = false, Order = 4)]
		[Obsolete("Use VersionData.GetLatestSwa()", false)]
		public Version SwaVersion { get; set; }

		[DataMember(Name = "SwaUrl", IsRequired = false, Order = 5)]
		[Obsolete("Use VersionData.GetLatestSwa()", false)]
		public Uri SwaUrl { get; set; }

		[DataMember(Name = "SwaChecksum", IsRequired = false, Order = 6)]
		[Obsolete("Use VersionData.GetLatestSwa()", false)]
		public string SwaChecksum { get; set; }

		[DataMember(Name = "FalconVersion", IsRequired = false, Order = 7)]
		public Version FalconVersion { get; set; }

		[DataMember(Name = "FalconUrl", IsRequired = false, Order = 8)]
		public Uri FalconUrl { get; set; }

		[DataMember(Name = "FalconChecksum", IsRequired = false, Order = 9)]
		public string FalconChecksum { get; set; }
		#endregion
	}
}
