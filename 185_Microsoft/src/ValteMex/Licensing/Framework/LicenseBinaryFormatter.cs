/*
 * Converts a license to and from a flat byte layout with BinaryWriter and BinaryReader, and the
 * two methods must keep the same field order: header bytes, length-prefixed strings, expiration
 * values as DateTime binary forms, fields that depend on the revision, a counted feature list, the
 * node-lock block, then the signature filling the rest. Deserialize fills a DeserializedLicense,
 * so a field added on one side must be added on the other at the same position.
 */
using System;
using System.IO;
using ValteMex.Licensing.Framework.Interfaces;

namespace ValteMex.Licensing.Framework
{
	/// <summary>
	/// Serializes and deserializes license system binary format for the license.
	/// </summary>
	class LicenseBinaryFormatter : ILicenseBinaryFormatter
	{
		public byte[] Serialize(ILicense license)
		{
			if (null == license)
			{
				throw new ArgumentNullException("license");
			}

			if (null == license.LicenseSignature)
			{
				throw new ArgumentException("LicenseSignature");
			}
			else if (null == license.NodeLockInformation)
			{
				throw new ArgumentException("NodeLockInformation");
			}
			else if (null == license.ProductName)
			{
				throw new ArgumentException("ProductName");
			}
			else if (null == license.ProductVersion)
			{
				throw new ArgumentException("Product version");
			}

			// Serialize changes the license it is given: a never-expiring license gets
			// AbsoluteExpirationDate set to DateTime.MaxValue before it is written.
			if (license.ExpirationDate == ExpirationDateType.NeverExpires)
			{
				license.AbsoluteExpirationDate = DateTime.MaxValue;
			}

			byte[] temp;
			using (var ms = new MemoryStream(100))
			{
				using (var writer = new BinaryWriter(ms))
				{
					// serialization order follows the license file format specification
					writer.Write(license.FileFormatRevision);
					writer.Write((byte)license.LicenseType);
					writer.Write(license.ProductName);
					writer.Write(license.ProductVersion);
					writer.Write(license.DisplayName);
					writer.Write(license.Upgradable);
					writer.Write(license.ActivationKey);
					writer.Write((byte)license.ExpirationDate);
					writer.Write(license.ExpirationDateInDays);
					writer.Write(license.AbsoluteExpirationDate.ToBinary());
					writer.Write(license.MaintenanceExpiration.ToBinary());

					// Revision 1 data has neither LicenseFamilyId nor ShowSplashScreen; revision 2
					// and above carry both, in this order.
					if (license.FileFormatRevision > 1)
					{
						writer.Write(license.LicenseFamilyId);
					}

					if (license.FileFormatRevision > 1)
					{
						writer.Write(license.ShowSplashScreen);
					}

					// The reader loops on this stored byte, so it must equal the number of
					// features written below, which caps the list at 255.
					writer.Write(license.NumberOfFeatures);
					foreach (IFeature feature in license.Features)
					{
						writer.Write(feature.Name);
						writer.Write(feature.FeatureValue);
					}

					// Node-lock data has no length prefix; Deserialize reads it back as exactly 48
					// bytes.
					writer.Write(license.NodeLockInformation);
					// The signature goes last with no length prefix, because the reader takes
					// every remaining byte as signature.
					writer.Write(license.LicenseSignature);
					writer.Flush();
					writer.Seek(0, SeekOrigin.Begin);

					temp = ms.ToArray();

					writer.Close();
				}
			}

			return temp;
		}

		public ILicense Deserialize(byte[] license)
		{
			if (null == license)
			{
				throw new ArgumentNullException("license");
			}

			var deserialized = new DeserializedLicense();

			using (var memoryStream = new MemoryStream(license))
			using (var reader = new BinaryReader(memoryStream))
			{
				deserialized.FileFormatRevision = reader.ReadByte();
				deserialized.LicenseType = (LicenseType)reader.ReadByte();
				deserialized.ProductName = reader.ReadString();
				deserialized.ProductVersion = reader.ReadString();
				deserialized.DisplayName = reader.ReadString();
				deserialized.Upgradable = reader.ReadBoolean();
				deserialized.ActivationKey = reader.ReadString();
				deserialized.ExpirationDate = (ExpirationDateType)reader.ReadByte();
				deserialized.ExpirationDateInDays = reader.ReadUInt16();
				// The value read is stored twice, so OriginalAbsoluteExpirationDate keeps the
				// file's value even if AbsoluteExpirationDate is changed afterwards.
				deserialized.OriginalAbsoluteExpirationDate = deserialized.AbsoluteExpirationDate = DateTime.FromBinary(reader.ReadInt64());
				deserialized.MaintenanceExpiration = DateTime.FromBinary(reader.ReadInt64());

				if (deserialized.FileFormatRevision > 1)
				{
					deserialized.LicenseFamilyId = reader.ReadUInt32();
				}

				if (deserialized.FileFormatRevision > 1)
				{
					deserialized.ShowSplashScreen = reader.ReadBoolean();
				}

				deserialized.NumberOfFeatures = reader.ReadByte();

				for (int i = 0; i < deserialized.NumberOfFeatures; i++)
				{
					var feature = new DeserializedFeature();
					feature.Name = reader.ReadString();
					feature.FeatureValue = reader.ReadUInt64();
					deserialized.Features.Add(feature);
				}

				deserialized.NodeLockInformation = reader.ReadBytes(48);
				// Everything after the node-lock block is the signature; e.g. 300 input bytes with
				// the position at 240 leaves 60 signature bytes.
				int lengthOfLeftData = (int)(reader.BaseStream.Length - reader.BaseStream.Position);
				deserialized.LicenseSignature = reader.ReadBytes(lengthOfLeftData);

				reader.Close();
			}
			return deserialized;
		}
	}
}
