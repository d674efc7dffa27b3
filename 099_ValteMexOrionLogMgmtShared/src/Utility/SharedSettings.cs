using ValteMex.Orion.LogMgmt.Shared.Utility;
using System;

namespace ValteMex.Orion.LogMgmt.Shared.Utility
{
	public class SharedSettings : ISharedSettings
	{
		/// <summary>
		/// Ten minutes; also sets the negative-result lifetime to one minute.
		/// </summary>
		public TimeSpan DnsPrelookupInterval => TimeSpan.FromMinutes(10.0);

		public bool ExcludeNonroutableIps => true;
	}
}
