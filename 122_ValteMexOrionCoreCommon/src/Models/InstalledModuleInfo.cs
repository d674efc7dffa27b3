/*
 * Describes an installed module as a data contract with value equality. Two instances are equal
 * when short name, name and version all match ignoring case. The hotfix number takes part in
 * neither equality nor the hash code.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[DataContract(Name = "InstalledModuleInfo", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class InstalledModuleInfo
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string ShortName { get; set; }

		[DataMember]
		public string Version { get; set; }

		[DataMember]
		public int? HotfixVersionNumber { get; set; }

		protected bool Equals(InstalledModuleInfo other)
		{
			return string.Equals(ShortName, other.ShortName, StringComparison.OrdinalIgnoreCase) && string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase) && string.Equals(Version, other.Version, StringComparison.OrdinalIgnoreCase);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			// The exact runtime type check means an instance of a derived type never equals a
			// base-type instance.
			if (obj.GetType() != GetType())
			{
				return false;
			}
			return Equals((InstalledModuleInfo)obj);
		}

		public override int GetHashCode()
		{
			// Combines the three case-insensitive hashes as ((short*397)^name)*397^version, with
			// null strings counting 0, so values equal under ignore-case comparison hash alike.
			return (((((ShortName != null) ? StringComparer.OrdinalIgnoreCase.GetHashCode(ShortName) : 0) * 397) ^ ((Name != null) ? StringComparer.OrdinalIgnoreCase.GetHashCode(Name) : 0)) * 397) ^ ((Version != null) ? StringComparer.OrdinalIgnoreCase.GetHashCode(Version) : 0);
		}
	}
}
