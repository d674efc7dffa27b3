/*
 * Holds the JSONPath expressions and property names that MetadataAccessor uses to navigate catalog
 * JSON. Packages and Resources are format templates whose {0} takes the product id and the
 * resource type. Version, Uri and Checksum name the properties read from each matched package or
 * installer. Values come from initializers or the constructor, and data-contract deserialization
 * can replace them through the private setters.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.ProductCatalog.Model.Metadata
{
	[Serializable]
	[DataContract]
	public sealed class SelectTokens
	{
		private const string InternalPackages = "Catalog[?(@.Id=='{0}' && @.IsDefaultBranch==true)]";
		/// <summary>
		/// Matches the same packages as the internal template but also requires @.Stage=='Rtm'. The
		/// parameterless constructor picks the internal template.
		/// </summary>
		private const string ExternalPackages = "Catalog[?(@.Id=='{0}' && @.IsDefaultBranch==true && @.Stage=='Rtm')]";

		[DataMember(Name = "Packages", IsRequired = true, Order = 1)]
		public string Packages { get; private set; }


		internal SelectTokens() : this(false)
		{
		}

		internal SelectTokens(bool external)
		{
			Packages = external ? ExternalPackages : InternalPackages;
		}

		/// <summary>
		/// Resources is a template whose {0} takes the resource type, so only installers of that
		/// type are returned.
		/// </summary>
		[DataMember(Name = "Resources", IsRequired = true, Order = 2)]
		public string Resources { get; private set; } = "Installers[?(@.InstallType=='{0}')]";

		[DataMember(Name = "Version", IsRequired = true, Order = 3)]
		public string Version { get; private set; } = "Version";

		[DataMember(Name = "Type", IsRequired = true, Order = 4)]
		public string Type { get; private set; } = "InstallType";

		[DataMember(Name = "Uri", IsRequired = true, Order = 5)]
		public string Uri { get; private set; } = "Repository";

		[DataMember(Name = "Checksum", IsRequired = true, Order = 6)]
		public string Checksum { get; private set; } = "Checksum";
	}
}
