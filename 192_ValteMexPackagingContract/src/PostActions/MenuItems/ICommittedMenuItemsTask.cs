using System;
using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.PostActions.MenuItems
{
	/// <summary>
	/// Menu items already created for a package, with the order they were added in.
	/// </summary>
	public interface ICommittedMenuItemsTask
	{
		Guid ID { get; }

		PackageID Package { get; }

		int Order { get; }

		List<MenuItem> MenuItems { get; }
	}
}
