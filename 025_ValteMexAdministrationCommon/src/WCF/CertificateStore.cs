/*
 * Holds WCF contracts describing a stored certificate by raw data, thumbprint, store locations and
 * chain status. CertificateLocation converts a stored location's strings to the X509 StoreLocation
 * and StoreName enums and back. Locations compare by value, so equal pairs act as the same key in
 * sets and dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using ValteMex.Internationalization.Annotations;

namespace ValteMex.Administration.Common.WCF
{
	[DataContract]
	public class StoredCertificate
	{
		[DataMember]
		public byte[] RawData { get; set; }

		[DataMember]
		public string Thumbprint { get; set; }

		[DataMember]
		public CertStoreLocation[] StoreLocation { get; set; }

		[DataMember]
		public KeyValuePair<int, string>[] ChainStatus { get; set; }
	}

	[DataContract]
	public class CertStoreLocation
	{
		[DataMember]
		public string Location { get; set; }

		[DataMember]
		public string StoreName { get; set; }
	}

	public sealed class CertificateLocation : IEquatable<CertificateLocation>
	{
		public StoreLocation Location { get; }

		public StoreName StoreName { get; }

		public CertificateLocation([NotNull] CertStoreLocation stored)
		{
			if (stored == null) throw new ArgumentNullException("stored");

			// Parsing ignores case and throws for unknown or null names, whereas CreateFrom
			// reports the same failures through its return value.
			Location = (StoreLocation)Enum.Parse(typeof(StoreLocation), stored.Location, true);
			StoreName = (StoreName)Enum.Parse(typeof(StoreName), stored.StoreName, true);
		}

		public CertificateLocation(StoreLocation location, StoreName storeName)
		{
			Location = location;
			StoreName = storeName;
		}

		/// <summary>
		/// Returns false with a null contract when stored is null or either name fails to parse;
		/// Location "localmachine" with StoreName "My" succeeds.
		/// </summary>
		public static bool CreateFrom([NotNull] CertStoreLocation stored, out CertificateLocation contract)
		{
			if (stored != null)
			{
				var isLocationParsed = Enum.TryParse(stored.Location, true, out StoreLocation location);
				var isStoreNameParsed = Enum.TryParse(stored.StoreName, true, out StoreName storeName);

				if (isLocationParsed && isStoreNameParsed)
				{
					contract = new CertificateLocation(location, storeName);
					return true;
				}
			}

			contract = null;
			return false;
		}

		public CertStoreLocation GetStored()
		{
			// Format "F" writes the enum member name, so the result parses back through either
			// constructor path.
			return new CertStoreLocation { Location = Location.ToString("F"), StoreName = StoreName.ToString("F") };
		}

		#region Reference equality members

		public bool Equals(CertificateLocation other)
		{
			if (ReferenceEquals(this, other)) return true;
			if (ReferenceEquals(other, null)) return false;

			return Location == other.Location && StoreName == other.StoreName;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as CertificateLocation);
		}

		public override int GetHashCode()
		{
			// unchecked lets the multiplication wrap instead of throwing in checked builds;
			// LocalMachine (2) and My (5) give 2 * 397 ^ 5 = 794 ^ 5 = 799.
			unchecked
			{
				// http://stackoverflow.com/questions/263400/what-is-the-best-algorithm-for-overriding-gethashcode
				return ((int) Location * 397) ^ (int) StoreName;
			}
		}

		#endregion
	}
}
