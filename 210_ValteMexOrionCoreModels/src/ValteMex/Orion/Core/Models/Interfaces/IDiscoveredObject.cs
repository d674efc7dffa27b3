namespace ValteMex.Orion.Core.Models.Interfaces
{
	/// <summary>
	/// An object found by discovery (a node, an interface, a poller, ...), shown in the discovery
	/// result tree under the object it is a child of and imported when selected.
	/// </summary>
	public interface IDiscoveredObject
	{
		string DisplayName { get; }

		bool IsSelected { get; set; }

		/// <summary> True when the object hangs directly under <paramref name="parent"/> in the tree. </summary>
		bool IsChildOf(IDiscoveredObject parent);

		/// <summary> True for objects listed as resources of their parent (e.g. a node's pollers). </summary>
		bool IsListedAsResource { get; }

		/// <summary> True for objects at the top of the tree (nodes). </summary>
		bool IsRootObject { get; }
	}

	/// <summary> A discovered object shown with an icon. </summary>
	public interface IDiscoveredObjectWithIcon : IDiscoveredObject
	{
		string Icon { get; }
	}

	/// <summary> A discovered object with a fixed place among its siblings. </summary>
	public interface IDiscoveredObjectTreeOrder : IDiscoveredObject
	{
		int DisplayOrder { get; }
	}

	/// <summary> A discovered object whose polling is switched through a technology polling. </summary>
	public interface IDiscoveredObjectWithTechnology : IDiscoveredObject
	{
		string TechnologyPollingID { get; }
	}

	/// <summary> A discovered object selected together with the others that carry the same tag. </summary>
	public interface IDisoveredObjectSelectionTag
	{
		string SelectionTag { get; }
	}
}
