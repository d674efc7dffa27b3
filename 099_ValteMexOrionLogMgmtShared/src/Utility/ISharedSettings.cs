using ValteMex.Orion.LogMgmt.Shared.Utility;
using System;

namespace ValteMex.Orion.LogMgmt.Shared.Utility
{
	/// <summary>
	/// Settings read on every lookup, so implementations may change values at runtime.
	/// </summary>
	public interface ISharedSettings
	{
	    TimeSpan DnsPrelookupInterval { get; }

		bool ExcludeNonroutableIps { get; }
	}
}
