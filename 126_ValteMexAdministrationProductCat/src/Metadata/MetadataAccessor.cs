/*
 * Finds installer metadata in product catalog JSON using the JSONPath templates carried by a
 * ProductCatalogVersion. TryGetProductCatalogVersion deserializes the catalog and wraps its
 * Version number with default tokens. The lookup methods take that result as metadata.
 * GetLastByName pairs each matching package's version with its installers of the requested type
 * and keeps the highest version. GetResource then reads the URI and checksum from the first of
 * those installers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.ProductCatalog.Model.Metadata
{
	public class MetadataAccessor : IMetadataAccessor
	{
		public ProductCatalogVersion TryGetProductCatalogVersion(string json)
		{
			var model = JsonConvert.DeserializeObject<ProductCatalogModel>(json);
			if (model != null)
			{
				return new ProductCatalogVersion()
				{
					DataVersion = model.Version,
				};
			}
			return null;
		}

		public InstallerMetadata GetLatestMsi(ProductCatalogVersion metadata, string json, string name)
		{
			return GetResource(GetLastByName(metadata, json, name, ResourceType.Msi), metadata?.Tokens);
		}

		public InstallerMetadata GetLatestMsp(ProductCatalogVersion metadata, string json, string name)
		{
			return GetResource(GetLastByName(metadata, json, name, ResourceType.Msp), metadata?.Tokens);
		}

		private static Tuple<Version, IEnumerable<JToken>> GetLastByName(ProductCatalogVersion metadata, string json, string name, ResourceType type)
		{
			// Null metadata makes the lookup return null before json or name are checked.
			if (metadata == null)
			{
				return null;
			}
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}
			if (string.IsNullOrWhiteSpace(name))
			{
				throw new ArgumentNullException(nameof(name));
			}
			// With the default internal tokens and name "ABC", this gives Catalog[?(@.Id=='ABC' &&
			// @.IsDefaultBranch==true)]. For ResourceType.Msi, the resource selector becomes
			// Installers[?(@.InstallType=='Msi')].
			var productSelector = String.Format(metadata.Tokens.Packages, name);
			var resourceToken = String.Format(metadata.Tokens.Resources, type);
			return JObject.Parse(json).SelectTokens(productSelector).Select(jtoken =>
				{
					var value = jtoken.Value<string>(metadata.Tokens.Version);
					return new Tuple<Version, IEnumerable<JToken>>(value != null ? new Version(value) : null, jtoken.SelectTokens(resourceToken));
				}).OrderBy(m => m.Item1).LastOrDefault();
		}

		private static InstallerMetadata GetResource(Tuple<Version, IEnumerable<JToken>> package, SelectTokens tokens)
		{
			if (package == null)
			{
				return null;
			}
			if (tokens == null)
			{
				return null;
			}
			// Only the first installer of the requested type is used; a package without one yields
			// null even when its version was found.
			var msi = package.Item2.FirstOrDefault();
			if (msi == null)
			{
				return null;
			}
			var uriString = msi.Value<string>(tokens.Uri);
			var checksum = msi.Value<string>(tokens.Checksum);
			return new InstallerMetadata()
			{
				Version = package.Item1,
				Uri = uriString != null ? new Uri(uriString) : null,
				Checksum = checksum,
			};
		}
	}
}
