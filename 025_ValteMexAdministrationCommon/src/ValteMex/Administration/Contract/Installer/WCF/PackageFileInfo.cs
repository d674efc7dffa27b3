/*
 * Serializable description of a package file: whether it exists, its name and its length.
 */
using System;

namespace ValteMex.Administration.Contract.Installer.WCF
{
	[Serializable]
	public sealed class PackageFileInfo
	{
		public bool Exists { get; set; }
		public string Name { get; set; }
		public long Length { get; set; }
	}
}
