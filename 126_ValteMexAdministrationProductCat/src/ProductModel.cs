using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.ReleaseManagement.Model;
using Newtonsoft.Json;
using ValteMex.Administration.ProductCatalog.Model.JsonConverters;
using Newtonsoft.Json.Converters;

namespace ValteMex.Administration.ProductCatalog.Model
{
	[Serializable]
	public sealed class ProductModel
	{
		/// <summary>
		/// The id is stored in upper case, so catalog queries that match on Id need the upper case
		/// form.
		/// </summary>
		[JsonConverter(typeof(ToUpercaseConverter))]
		public string Id { get; set; }

		public PackageType Type { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public bool IsAutomaticUpdateAvailable { get; set; }

		public DateTime? ReleaseDate { get; set; }

		public string LicenseName { get; set; }

		public int? LicenseVersion { get; set; }

		public string ProductFamily { get; set; }

		/// <summary>
		/// Virtual products are all the products that are just placeholders for smaller features and do not have their
		/// own binaries (msi/msp) to install.
		/// </summary>
		public bool IsVirtual
		{
			get
			{
				// With automatic updates on, any product without an msi, exe or msp installer
				// counts as virtual, whatever its type.
				if (IsAutomaticUpdateAvailable)
				{
					return HasNoExecutableResources();
				}
				// Otherwise only products of type Product can be virtual.
				return Type == PackageType.Product && HasNoExecutableResources();
			}
		}

		[JsonConverter(typeof(VersionJsonConverter))]
		public Version Version { get; set; }

		public string DisplayVersion { get; set; }

		public VersionRange UpgradeFrom { get; set; }

		private IEnumerable<InstallerModel> installers;

		/// <summary>
		/// Null collections below are all replaced by empty ones on first read, so consumers can
		/// enumerate them directly.
		/// </summary>
		public IEnumerable<InstallerModel> Installers { get { return installers ?? (installers = Enumerable.Empty<InstallerModel>()); } set { installers = value; } }

		private IEnumerable<Feature> features;

		public IEnumerable<Feature> Features { get { return features ?? (features = Enumerable.Empty<Feature>()); } set { features = value; } }

		private IEnumerable<ConditionBase> featureConditions;
		/// <summary>
		/// Common conditions for all features. If a consumer does not support all of these
		/// conditions that aren't relevant to the consumer then the product cannot be used
		/// and the consumer can/should omit it from the final output.
		/// </summary>
		public IEnumerable<ConditionBase> FeatureConditions { get { return featureConditions ?? (featureConditions = Enumerable.Empty<ConditionBase>()); } set { featureConditions = value; } }

		private IEnumerable<PackageReferenceRange> compatibilities;

		public IEnumerable<PackageReferenceRange> Compatibilities { get { return compatibilities ?? (compatibilities = Enumerable.Empty<PackageReferenceRange>()); } set { compatibilities = value; } }

		private IEnumerable<PackageReference> requirements;

		public IEnumerable<PackageReference> Requirements { get { return requirements ?? (requirements = Enumerable.Empty<PackageReference>()); } set { requirements = value; } }

		private IEnumerable<string> cultureInfo;

		public IEnumerable<string> CultureInfo { get { return cultureInfo ?? (cultureInfo = Enumerable.Empty<string>()); } set { cultureInfo = value; } }

		public SystemRequirements SystemRequirements { get; set; }

		public ProductStage Stage { get; set; }

		/// <summary>
		/// Stage number shall be used for ordering products based on their progress. (e.g. Beta 1 &lt; Beta 2)
		/// </summary>
		public int StageNumber { get; set; }

		public Guid ProductCode { get; set; }

		public Guid UpgradeCode { get; set; }

		public Guid PatchCode { get; set; }

		[JsonConverter(typeof(VersionConverter))]
		public Version InstallerVersion { get; set; }

		public bool IsDefaultBranch { get; set; }

		public override string ToString()
		{
			return $"{this.Id} ({this.Name}) {this.Version}";
		}

		/// <summary>
		/// True when the installer list is empty or holds no msi, exe or msp package.
		/// </summary>
		private bool HasNoExecutableResources()
		{
			return !this.Installers.Any(resource =>
				   {
					   return resource.InstallType == ResourceType.Msi
						   || resource.InstallType == ResourceType.Exe
						   || resource.InstallType == ResourceType.Msp;
				   });
		}

		/// <summary>
		/// Reads the stage name and the optional stage number from the given text.
		/// Assumes "Rtm" with stage number 1 if no known stage is found.
		/// </summary>
		public static ProductModel ParseStageAndNumber(string productStageString)
		{
			// Matches letters followed by an optional space and digits, e.g. "Beta 2" gives stage
			// Beta and number 2.
			var regex = new System.Text.RegularExpressions.Regex(@"([a-zA-Z]+)\s?([0-9]+)?");
			var match = regex.Match(productStageString);

			// Stage names are compared without regard to case.
			if (Enum.TryParse(match.Groups[1].Value, true, out ProductStage productStage))
			{
				// A missing number, as in "Beta", defaults to 1.
				if (!int.TryParse(match.Groups[2].Value, out var productNumber))
				{
					productNumber = 1;
				}
				return new ProductModel
				{
					Stage = productStage,
					StageNumber = productNumber
				};
			}
			// Text with no known stage name falls back to Rtm 1.
			return new ProductModel { Stage = ProductStage.Rtm, StageNumber = 1 };
		}
	}
}
