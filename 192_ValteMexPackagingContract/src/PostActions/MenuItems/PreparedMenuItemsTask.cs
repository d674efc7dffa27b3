using System.Collections.Generic;
using System.Xml.Serialization;

namespace ValteMex.Packaging.Contract.PostActions.MenuItems
{
	/// <summary>
	/// Stored form of a package's prepared menu items.
	/// </summary>
	[XmlType("preparedTask")]
	[XmlRoot("preparedTask")]
	public class PreparedMenuItemsTask
	{
		[XmlElement("packageId")]
		public string PackageId { get; set; }

		[XmlElement("menuitem")]
		public List<MenuItem> MenuItems { get; set; }

		public IPreparedTask GetPreparedTask()
		{
			return new PreparedTask(new PackageID(PackageId), MenuItems ?? new List<MenuItem>());
		}

		private class PreparedTask : IPreparedTask
		{
			public PreparedTask(PackageID package, List<MenuItem> menuItems)
			{
				Package = package;
				MenuItems = menuItems;
			}

			public PackageID Package { get; }

			public List<MenuItem> MenuItems { get; }
		}
	}
}
