using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Store
{
	internal class Export
	{
		public Export(ILicenseValidator validator)
		{
			// The validator is needed only by ExportChildren, which uses it to find node locks and
			// check signatures.
			_validator = validator ?? throw new ArgumentNullException(nameof(validator));
		}

		public bool ToXml(LicenseContainerExportPackage package, XmlWriter w)
		{
			// An invalid package writes nothing and reports false, so the caller can tell that the
			// writer was left untouched.
			if (!package.IsValid) return false;

			// Masking first also assigns package.Code when it has none, which ExportChildren needs
			// in order to unmask each entry.
			Obfuscate(package);

			w.WriteStartElement("export");

			// The blacklist lives on the package's grandparent, and either link may be missing; in
			// that case the blacklist element is left out.
			LicenseContainerBlacklist blackList = package.Parent?.Parent?.BlackList;
			if (blackList != null)
			{
				w.WriteStartElement("blacklist");
				blackList.Export(w);
				w.WriteEndElement();	// Blacklist
			}

			var pair = ExportChildren(package, w);
			package.KeysAsHashSet = pair.Item1;

			w.WriteStartElement("package");
			// The "N" format writes the GUID as 32 hex digits with no hyphens.
			w.WriteAttributeString("exportId", package.Id.Value.ToString("N"));
			w.WriteAttributeString("keys",	 package.Keys ?? string.Empty);
			// Only entries that passed the checks in ExportChildren are written, so rejected
			// children simply drop out of the export.
			foreach (var child in pair.Item2)
			{
				child.Export(w);
			}
			w.WriteEndElement();	// package
			w.WriteEndElement();	// export
			return true;
		}

		/// <summary>
		/// Returns the node-lock nonces and the entries that verified, or null when the package has
		/// no mask code. Any entry that is missing data, fails to deserialize, has no node lock or
		/// has a bad signature is skipped without an error.
		/// </summary>
		public Tuple<HashSet<byte[]>, List<LicenseContainerEntry>> ExportChildren(LicenseContainerExportPackage package, XmlWriter w)
		{
			if (!package.Code.HasValue) return null;

			var resultSet = new HashSet<byte[]>();
			var resultList = new List<LicenseContainerEntry>();
			foreach (LicenseContainerEntry licenseEntry in package.Children)
			{
				byte[] encryptedNodeLock = licenseEntry.ExportedSerialNumber;
				byte[] data = licenseEntry.DataAsBytes;
				if (data == null) continue;
				if (encryptedNodeLock == null) continue;

				// deobfuscate the license
				ObfuscateSignature(data, package.Code.Value);

				// deserialize the license
				ILicense license = LicenseBinaryFormatter.Deserialize(data);
				if (license == null) continue;

				// Volume commercial licenses are not node locked, so they pass with no nonce and
				// add nothing to the returned set.
				byte[] nonce = null;
				if (license.LicenseType != LicenseType.VolumeCommercial)
				{
					nonce = _validator.FindNodeLock(license.NodeLockInformation, encryptedNodeLock, license.FileFormatRevision);
					if (nonce == null) continue;
				}

				// The signature is the tail of the data; with 300 bytes and a 256-byte signature,
				// the signed part is the first 44 bytes.
				byte[] signedData = data.Take(data.Length - license.LicenseSignature.Length).ToArray();
				if (!_validator.IsValidSignature(signedData, license.LicenseSignature)) continue;
				if (nonce != null)
				{
					resultSet.Add(nonce);
				}

				resultList.Add(licenseEntry);
			}

			return new Tuple<HashSet<byte[]>, List<LicenseContainerEntry>>(resultSet, resultList);
		}

		public void Obfuscate(LicenseContainerEntry entry, uint code)
		{
			if (entry.IsValid && !entry.IsObfuscated)
			{
				var data = entry.DataAsBytes;
				if (data == null) return;
				ObfuscateSignature(data, code);
				entry.DataAsBytes = data;
				entry.IsObfuscated = true;
			}
		}
		public void UnObfuscate(LicenseContainerEntry entry, uint code)
		{
			if (entry.IsValid && entry.IsObfuscated)
			{
				var data = entry.DataAsBytes;
				if (data == null) return;
				ObfuscateSignature(data, code);
				entry.DataAsBytes = data;
				entry.IsObfuscated = false;
			}
		}

		public void Obfuscate(LicenseContainerExportPackage package)
		{
			if (!package.IsValid) return;
			// An existing code is reused, so repeated calls mask new entries with the same key
			// that ExportChildren later uses to unmask them.
			uint code = package.Code ?? (package.Code = GenerateObfuscationCode()).Value;
			foreach (LicenseContainerEntry child in package.Children)
			{
				Obfuscate(child, code);
			}
		}
		public void UnObfuscate(LicenseContainerExportPackage package)
		{
			// Without a stored code there is no mask to reverse.
			if (!package.IsValid || !package.Code.HasValue) return;
			uint code = package.Code.Value;
			foreach (LicenseContainerEntry child in package.Children)
			{
				UnObfuscate(child, code);
			}
		}

		public uint GenerateObfuscationCode()
		{
			using (var rnd = RandomNumberGenerator.Create())
			{
				var bytes = new byte[sizeof(uint)];
				// Non-zero bytes make every mask byte change the signature byte it is XORed with.
				rnd.GetNonZeroBytes(bytes);
				uint value = 0;
				for (int i = 0; i < bytes.Length; ++i)
				{
					// The bytes are packed big-endian: {0x12,0x34,0x56,0x78} gives 0x12345678.
					value <<= 8;
					value |= bytes[i];
				}
				return value;
			}
		}

		/// <summary>
		/// Unpacks least significant byte first, so 0x12345678 gives {0x78,0x56,0x34,0x12}; the
		/// mask only has to be the same for every call, not the same byte order as the generator.
		/// </summary>
		public static byte[] BytesFromCode(uint code)
		{
			var bytes = new byte[sizeof(uint)];
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] = (byte)(code & 0xFF);
				code >>= 8;
			}
			return bytes;
		}

		public static void ObfuscateSignature(byte[] file, uint code)
		{
			// The file is deserialized only to learn the signature length, since the signature
			// always occupies the last bytes of the file.
			var license = LicenseBinaryFormatter.Deserialize(file);
			var bytes = BytesFromCode(code);
			ObfuscateBytes(file, file.Length - license.LicenseSignature.Length, license.LicenseSignature.Length, bytes);
		}
		public static void ObfuscateBytes(byte[] bytes, int offset, int length, byte[] obfuscate)
		{
			for (int i = 0; i < length; ++i)
			{
				// The mask repeats: a 6-byte range uses mask bytes 0,1,2,3,0,1.
				byte ob = obfuscate[i % obfuscate.Length];
				byte f = (byte)(bytes[offset + i] ^ ob);
				bytes[offset + i] = f;
			}
		}

		private readonly ILicenseValidator _validator;
	}
}
