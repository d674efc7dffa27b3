/*
 * Holds a settable entry for a product list, with identity, version, stage and display texts, plus
 * selected, required, hidden and disabled flags.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.ObjectModel
{
	/// <summary>
	/// The debugger shows each item as its id and version, for example "ProductId = Core, Version =
	/// 1.2".
	/// </summary>
	[DebuggerDisplay("ProductId = {Id}, Version = {Version}")]
	public class ProductListItem
	{
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public string Id { get; set; }
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public string Name { get; set; }
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public string Version { get; set; }
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public string DisplayVersion { get; set; }
		/// <summary>
		/// IsSelected, IsRequired and IsDisabled are independent booleans. Nothing in this class
		/// ties one to another.
		/// </summary>
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public bool IsSelected { get; set; }
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public bool IsRequired { get; set; }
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
		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public bool IsDisabled { get; set; }
	}
}
