using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.PostActions.MenuItems
{
	/// <summary>
	/// Menu items a package asks to be created.
	/// </summary>
	public interface IPreparedTask
	{
		PackageID Package { get; }

		List<MenuItem> MenuItems { get; }
	}
}
