/*
 * Holds a settable description of one product offered for installation: identity, version, package
 * type, stage, display texts, a hidden flag and an install choice.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Administration.Contract.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.ObjectModel
{
	/// <summary>
	/// The debugger shows each instance by id and version, for example "ProductId = Core, Version =
	/// 1.2".
	/// </summary>
	[DebuggerDisplay("ProductId = {Id}, Version = {Version}")]
	public class ProductAvailableToInstall
	{
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public string Id { get; set; }
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public string Name { get; set; }
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public string Version { get; set; }
		/// <summary>
		/// Type is the only property without the suppression attribute. Removing the attribute
		/// elsewhere changes nothing at runtime.
		/// </summary>
		public PackageType Type { get; set; }
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public string DisplayVersion { get; set; }
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public bool InstallProduct { get; set; }
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public string ReleaseNotes { get; set; }
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public string ProductInfo { get; set; }
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public string ProductDescription { get; set; }
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public string MinimalRequirements { get; set; }
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public ProductStage Stage { get; set; }
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public bool IsHidden { get; set; }
	}
}
