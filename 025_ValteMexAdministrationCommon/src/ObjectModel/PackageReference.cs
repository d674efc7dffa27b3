/*
 * Matches package references by name without regard to case. An equality comparer on name and
 * version serves sets and dictionaries, a formatter joins name:version pairs for messages, and
 * IsEqual helpers test a reference against a name or against a name and version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.ServiceModel;
using Newtonsoft.Json;
using ValteMex.Administration.Contract.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.ObjectModel
{
	public class PackageReferenceComparer : IEqualityComparer<PackageReference>
	{
		public static readonly PackageReferenceComparer Instance = new PackageReferenceComparer();

		public bool Equals(PackageReference x, PackageReference y)
		{
			if (ReferenceEquals(x, y))
				return true;
			if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
				return false;
			// Names compare ignoring case. Versions go through object.Equals, so two null versions
			// count as equal.
			return string.Equals(x.Name, y.Name, StringComparison.InvariantCultureIgnoreCase) && Equals(x.Version, y.Version);
		}

		public int GetHashCode(PackageReference obj)
		{
			unchecked
			{
				// Lowercasing the name keeps the hash in line with the case-insensitive Equals, so
				// "Core" and "CORE" hash alike. Unchecked lets the multiply wrap on overflow.
				return ((13 * 7) + (obj.Name != null ? obj.Name.ToLowerInvariant().GetHashCode() : 0)) * 7 + (obj.Version != null ? obj.Version.GetHashCode() : 0);
			}
		}
	}

	public static class PackageReferenceEnumerableExtensions
	{
		public static string ToNameVersionString(this IEnumerable<PackageReference> elements)
		{
			// Produces text such as "Core:1.2.0, Tools:3.0". An empty sequence gives an empty
			// string.
			return string.Join(", ", elements.Select(x => $"{x.Name}:{x.Version}"));
		}
	}

	public static class PackageReferenceExtensions
	{
		public static bool IsEqual(this PackageReference packageReference, string name)
		{
			return string.Equals(packageReference.Name, name, StringComparison.InvariantCultureIgnoreCase);
		}
		public static bool IsEqual(this PackageReference packageReference, string name, Version version)
		{
			return IsEqual(packageReference, name) && packageReference.Version == version;
		}
	}
}
