using System;
using System.Linq;
using ValteMex.Licensing.Framework.Interfaces;

namespace ValteMex.Licensing.Framework
{
	/// <summary>
	/// Represets license obtained from license archive.
	/// </summary>
	class DeserializedLicense : ILicense
	{
		private string productName;
		private string productVersion;
		private string displayName;
		private string activationKey;
		private IFeaturesCollection features;
		private byte[] nodeLockInformation;
		private byte[] licenseSignature;
		private DateTime originalAbsoluteExpirationDate;

		/// <summary>
		/// Maintenance defaults to DateTime.MaxValue, so a license built without one never counts
		/// as out of maintenance. Deserialize overwrites this value.
		/// </summary>
		public DeserializedLicense() {
			MaintenanceExpiration = DateTime.MaxValue;
		}

		/// <summary>
		/// Revision of license file format.
		/// </summary>
		public byte FileFormatRevision { get; set; }
		/// <summary>
		/// Type of license.
		/// </summary>
		public LicenseType LicenseType { get; set; }
		/// <summary>
		/// Product name.
		/// </summary>
		public string ProductName
		{
			get
			{
				// Null reads back as an empty string, so the formatter's writer is never handed a
				// null string.
				return productName ?? string.Empty;
			}
			set
			{
				productName = value;
			}
		}
		/// <summary>
		/// Product version.
		/// </summary>
		public string ProductVersion
		{
			get
			{
				return productVersion ?? string.Empty;
			}
			set
			{
				productVersion = value;
			}
		}
		/// <summary>
		/// Product version's major component.
		/// </summary>
		public int LicenseVersion
		{
			get
			{
				// Takes the major part of the version: "5.2.1" gives 5. Setting this replaces the
				// whole version with just the major number.
				return LicenseHelper.GetLicenseVersionFromProductVersion(ProductVersion);
			}
			set
			{
				productVersion = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		/// <summary>
		/// Product major version as string.
		/// </summary>
		public string LicenseVersionString
		{
			get
			{
				return LicenseVersion.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		/// <summary>
		/// Product display name.
		/// </summary>
		public string DisplayName
		{
			get
			{
				// An empty display name falls back to the product name.
				if (string.IsNullOrEmpty(displayName))
				{
					return ProductName;
				}
				else
				{
					return displayName;
				}
			}
			set
			{
				displayName = value;
			}
		}
		/// <summary>
		/// Adds the new feature to the license.
		/// </summary>
		/// <param name="feature">New feature.</param>
		public void AddFeature(IFeature feature)
		{
			if (null == feature)
			{
				throw new System.ArgumentNullException("The feature cannot be null");
			}

			Features.Add(feature);
			// The count rises only through AddFeature. Adding to Features directly leaves
			// NumberOfFeatures, and so the serialized count, unchanged.
			NumberOfFeatures++;
		}
		
		/// <summary>
		/// Licensed product expiration date type.
		/// </summary>
		public ExpirationDateType ExpirationDate { get; set; }
		/// <summary>
		/// Number of days before expiration.
		/// </summary>
		public ushort ExpirationDateInDays { get; set; }
		/// <summary>
		/// Date of license maintenance expiration.
		/// </summary>
		public DateTime MaintenanceExpiration { get; set; }
		/// <summary>
		/// Upgrade is possible.
		/// </summary>
		public bool Upgradable { get; set; }
		/// <summary>
		/// Raw license key.
		/// </summary>
		public string ActivationKey
		{
			get
			{
				return activationKey ?? string.Empty;
			}
			set
			{
				activationKey = value;
			}
		}
		/// <summary>
		/// Unique license identificator.
		/// </summary>
		public uint LicenseFamilyId { get; set; }
		/// <summary>
		/// Some products display splash screen on the startup depending on the license type.
		/// </summary>
		public bool ShowSplashScreen { get; set; }
		/// <summary>
		/// Number of features contained within the license.
		/// </summary>
		public byte NumberOfFeatures { get; set; }
		/// <summary>
		/// Object representing a collection of features defined within the license.
		/// </summary>
		public IFeaturesCollection Features
		{
			get
			{
				if (null == features)
				{
					features = new DeserializedFeatureCollection();
				}
				return features;
			}
			set
			{
				features = value;
			}
		}
		/// <summary>
		/// Information to determine if the product has run on the same server as the one wherefrom the license has been generated.
		/// </summary>
		public byte[] NodeLockInformation
		{
			get
			{
				// With no value set, this returns a fresh 48-byte zero array, matching the fixed
				// size the formatter reads.
				return nodeLockInformation ?? new byte[48];
			}
			set
			{
				nodeLockInformation = value;
			}
		}
		/// <summary>
		/// Store's signature calculated by Store's private key.
		/// </summary>
		public byte[] LicenseSignature
		{
			get
			{
				return licenseSignature ?? new byte[0];
			}
			set
			{
				licenseSignature = value;
			}
		}
		/// <summary>
		/// Product expiration date including the starting point.
		/// </summary>
		public DateTime AbsoluteExpirationDate { get; set; }
		/// <summary>
		/// Expiration date which is specified in license.
		/// </summary>
		public DateTime OriginalAbsoluteExpirationDate
		{
			get { return originalAbsoluteExpirationDate; }
			set { originalAbsoluteExpirationDate = value; }
		}
		/// <summary>
		/// Deactivation license.
		/// </summary>
		public bool IsDeactivationLicense
		{
			get
			{
				// A deactivation license is marked by these three values together.
				// MarkAsDeactivationLicense sets exactly these.
				return ExpirationDate == ExpirationDateType.Explicit
				    && AbsoluteExpirationDate == DateTime.MinValue
				    && ExpirationDateInDays == 0;
			}
		}
		/// <summary>
		/// Marks current license as deactivation license.
		/// </summary>
		public void MarkAsDeactivationLicense()
		{
			ExpirationDate = ExpirationDateType.Explicit;
			AbsoluteExpirationDate = DateTime.MinValue;
			ExpirationDateInDays = 0;
		}
	}
}
